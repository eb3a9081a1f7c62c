using System;

namespace Troubleshooter.LogonProcess.Events
{
    /// <summary>
    /// Pairs a handler with the message it should receive, so the queue can deliver it later on its
    /// worker.
    /// </summary>
    class LogonStageEvent
    {
        readonly EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> _logonEvent;
        readonly LogonStageMsgItem _messge;

        /// <summary>
        /// The handler is captured at enqueue time, so subscribers added afterwards do not receive
        /// this message.
        /// </summary>
        internal LogonStageEvent(EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> logonEvent, LogonStageMsgItem messge)
        {
            this._logonEvent = logonEvent;
            this._messge = messge;
        }

        internal EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> LogonEvent
        {
            get
            {
                return _logonEvent;
            }
        }

        internal LogonStageMsgItem Messge
        {
            get
            {
                return _messge;
            }
        }
    }

}
