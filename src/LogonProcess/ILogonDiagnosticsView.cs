/*
 * Declares fourteen handlers, one for each event of ILogonDiagnosticsService. Each one matches
 * EventHandler<LogonStatusEventArgs<LogonStageMsgItem>>, so it can be subscribed directly to those
 * events. Some handlers name their first parameter caller and others sender, but a parameter name
 * does not change which delegate a method fits.
 */
using Troubleshooter.LogonProcess.Events;

namespace Troubleshooter.LogonProcess
{
    /// <summary>
    /// Shows the logon stages: each member without Status marks its stage as started, each Status
    /// member shows the stage's outcome.
    /// </summary>
    internal interface ILogonDiagnosticsView
    {
        void AuthenticationServiceRestLogin(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        /// <summary>
        /// The second stage here is named FailoverWeblogic, while the service calls it
        /// WebserviceLogin. Matching handlers to events by name therefore fails for this pair, and
        /// it must be wired by hand.
        /// </summary>
        void AuthenticationServiceFailoverWeblogic(object sender, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceSecomConnect(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceUserManagerLogin(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceSubAccountsRequested(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceExchangesDownload(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceInstrumentsDownload(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);

        /// <summary>
        /// The Status handlers repeat the stage order of the start handlers above, so the two lists
        /// can be wired pair by pair.
        /// </summary>
        void AuthenticationServiceRestLoginStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceFailoverWeblogicStatus(object sender, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceSecomConnectStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceUserManagerLoginStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceSubAccountsRequestedStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceExchangesDownloadStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
        void AuthenticationServiceInstrumentsDownloadStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e);
    }
}
