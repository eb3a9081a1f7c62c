/*
 * Immutable pairing of a logon-status event handler with the message it should receive, held so
 * the handler can be raised later, as LogonStageEventQueue does when it processes each queued
 * item.
 */
using System;

namespace Troubleshooter.LogonProcess.Events
{
    class LogonStageEvent
    {
        readonly EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> _logonEvent;
        readonly LogonStageMsgItem _message;

        internal LogonStageEvent(EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> logonEvent, LogonStageMsgItem message)
        {
            this._logonEvent = logonEvent;
            this._message = message;
        }

        internal EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> LogonEvent
        {
            get
            {
                return _logonEvent;
            }
        }

        internal LogonStageMsgItem Message
        {
            get
            {
                return _message;
            }
        }
    }

}
