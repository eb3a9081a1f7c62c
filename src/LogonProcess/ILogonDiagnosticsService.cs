/*
 * Declares a service that Start drives through seven logon stages for the given credentials, user
 * environment and authentication. For every stage there is a pair of events with the same argument
 * type, so one view method can serve as the handler for either event of the pair.
 */
using System;
using Troubleshooter.LogonProcess.Events;

namespace Troubleshooter.LogonProcess
{
    /// <summary>
    /// Runs the logon stages. Each stage raises its start event, then its Status event with the
    /// outcome.
    /// </summary>
    internal interface ILogonDiagnosticsService
    {
        /// <summary>
        /// The seven start events are listed in stage order, and the Status events below follow the
        /// same order.
        /// </summary>
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> RestLogin;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> WebserviceLogin;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SecomConnect;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> UserManagerLogin;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SubAccountsRequested;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> ExchangesDownload;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> InstrumentsDownload;

        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> RestLoginStatus;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> WebserviceLoginStatus;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SecomConnectStatus;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> UserManagerLoginStatus;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SubAccountsRequestedStatus;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> ExchangesDownloadStatus;
        event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> InstrumentsDownloadStatus;

        /// <summary>
        /// The credentials parameter is typed as object, so this interface does not fix which
        /// credentials type a service must accept.
        /// </summary>
        void Start(object credentials, string userEnvironment, string authentication);
    }
}
