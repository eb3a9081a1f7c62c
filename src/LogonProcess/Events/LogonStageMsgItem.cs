/*
 * Holds one logon stage's outcome as a boolean status and an optional message, both fixed at
 * construction; only code in the same assembly can create or read it.
 */
namespace Troubleshooter.LogonProcess.Events
{
    public class LogonStageMsgItem
    {
        private readonly bool _status;
        private readonly string _message;
        
        internal LogonStageMsgItem( bool status, string message = null)
        {
            _status = status;
            _message = message;
        }

        internal bool Status
        {
            get { return _status; }
        }

        internal string Message
        {
            get { return _message; }
        }
    }
}
