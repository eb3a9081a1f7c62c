/*
 * Processes queued items by raising each item's stored handler, with this queue as sender and the
 * item's message wrapped in event args.
 */
using L2.GeneralFunctionLibrary;

namespace Troubleshooter.LogonProcess.Events
{
    class LogonStageEventQueue : WorkerQueueWrapper<LogonStageEvent>
    {
        protected override bool ProcessItem(LogonStageEvent item)
        {
            if (item != null)
            {
                item.LogonEvent?.Invoke(this, new LogonStatusEventArgs<LogonStageMsgItem>(item.Message));
            }

            // True is returned for every item, including null ones.
            return true;
        }
    }
}
