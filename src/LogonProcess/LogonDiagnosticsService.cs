/*
 * Runs a staged logon check on a background thread and reports each stage's start and result
 * through paired events, all sent through one shared queue. The path is a REST login, then a
 * web-service login if REST gives no usable response, then a SECOM connection that moves through
 * the configured connection list. On connecting, a FIX logon goes to UserManager, and its reply
 * starts the sub-account request, then the exchange download, then the instrument download. Each
 * step after the SECOM connect runs from a callback on the previous step, so the order depends on
 * the handlers that Start and the constructor attach. Dispose removes those handlers, sends a
 * logout if UserManager accepted the logon, and tears down the shared SECOM connection.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using L2.Business;
using L2.Business.Rest.Comms;
using L2.Business.Rest.Session;
using L2.Business.Rest.Utils;
using L2.GeneralFunctionLibrary;
using L2.GeneralFunctionLibrary.Fix;
using L2.Messaging;
using Microsoft.Win32;
using Troubleshooter.BelbeNor;
using Troubleshooter.LogonProcess.Events;
using LoginResponse = L2.Business.Rest.Utils.LoginResponse;
using Environment = L2.Business.Rest.Session.Environment;

#endregion

namespace Troubleshooter.LogonProcess
{

    /// <summary>
    /// Holds the state of one logon attempt: the credentials it gets back (KEK and L2 user name),
    /// the parsed connection list, and how far SECOM failover has gone. The many callbacks below
    /// share this state.
    /// </summary>
    internal class LogonDiagnosticsService : ILogonDiagnosticsService, IDisposable
    {
        #region Declarations

        /// <summary>
        /// Static, so every instance shares it; it keeps the one-time exchange subscription in
        /// UmOnUpdateEvent from running twice when update callbacks overlap.
        /// </summary>
        private static readonly object ExchangeLock = new object();
        /// <summary>
        /// Static lock around Dispose, so an explicit Dispose and the finalizer can't tear down the
        /// shared singletons at the same time.
        /// </summary>
        private static readonly object InstanceLock = new object();

        /// <summary>
        /// Read-only and set only here, so every FIX message below carries an empty Tag20003.
        /// </summary>
        private readonly string _patchVersionNum = string.Empty;
        private string _userEnvironment;
        private string _authentication;
        private string _logonMessage = string.Empty;
        /// <summary>
        /// Set by StartLogonProcess from PerformRestLogin; null means the REST path failed and the
        /// web-service path was taken.
        /// </summary>
        private LoginResponse _loginResponse;
        /// <summary>
        /// Filled by L2ConnectionDetails.ParseConfigFile through a ref argument. Only
        /// ConnectionList, each entry's URL and Port, and Reconnect.Timeout are read from it.
        /// </summary>
        private L2ConnectionDetails _connections;
        /// <summary>
        /// Index into _connections.ConnectionList of the SECOM endpoint being tried. It starts at
        /// zero and only InstanceConnectionAttemptFailed increments it.
        /// </summary>
        private int _connectionIndexAttempt;
        /// <summary>
        /// Every stage notification is queued here instead of being raised directly. Each
        /// LogonStageEvent takes the event's delegate as it is at enqueue time, so a handler
        /// attached later is not called for messages already queued.
        /// </summary>
        private readonly LogonStageEventQueue _logonStageEventQueue = new LogonStageEventQueue();
        /// <summary>
        /// Static and reset by Start and Dispose, so it also affects any other instance that is
        /// running.
        /// </summary>
        private static bool _exchangeInitialised;
        private readonly SubAccountRequestHandler _subAccountRequestHandler;
        private UserManager _usermanager;
        /// <summary>
        /// Set only after a complete UserManager logon reply; Dispose sends the logout message only
        /// when it is true.
        /// </summary>
        private bool _userManagerLoggedIn;
        private bool _disposed;
        /// <summary>
        /// FIX message type of the logon-details message built by GenerateMessage.
        /// </summary>
        private const string LOGON_DETAILS_REQUEST = "U+";
        /// <summary>
        /// Used both for the logout that Dispose sends and to spot a logout reply in
        /// OnBusinessMessage.
        /// </summary>
        private const string LOGOUT_MSGTYPE = "5";
        /// <summary>
        /// Set from the REST response or the web-service client; an empty value after either login
        /// stops the SECOM connection.
        /// </summary>
        private string _kek;
        private string _l2Username;
        /// <summary>
        /// Built in InstanceConnectionAttemptSucceeded as user, host and .NET versions. It is sent
        /// in the FIX logon and again in the sub-account request.
        /// </summary>
        private string _userText;
        /// <summary>
        /// Stays null if Dns.GetHostName throws. The user text then shows a placeholder, but the
        /// sub-account request still gets the null.
        /// </summary>
        private string _hostName;

        /// <summary>
        /// Non-null only after a successful web-service fallback. StartLogonProcess treats non-null
        /// as that login having succeeded.
        /// </summary>
        private AuthenticatedL2Client _webServiceClient;
        private const string USER_MANAGER_LOGON_MISSING_DATA = "UserManager login response has incomplete message";

        #endregion

        #region ILogonDiagnosticsService

        /// <summary>
        /// Stage-start events: each is raised with a success item when a stage begins. The status
        /// event of the same name reports how that stage ended.
        /// </summary>
        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> RestLogin;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> WebserviceLogin;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SecomConnect;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> UserManagerLogin;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SubAccountsRequested;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> ExchangesDownload;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> InstrumentsDownload;

        #endregion

        #region Status

        /// <summary>
        /// Stage-result events: a true item means the stage finished; a false item carries the
        /// reason text. One stage can raise several false items.
        /// </summary>
        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> RestLoginStatus;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> WebserviceLoginStatus;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SecomConnectStatus;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> UserManagerLoginStatus;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> SubAccountsRequestedStatus;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> ExchangesDownloadStatus;

        public event EventHandler<LogonStatusEventArgs<LogonStageMsgItem>> InstrumentsDownloadStatus;

        #endregion

        #region Constructor

        /// <summary>
        /// The completion handler is attached to the requester before it is wrapped, so a download
        /// started through the handler reports back through
        /// SubAccountRequesterDownloadCompleteEvent.
        /// </summary>
        public LogonDiagnosticsService()
        {
            SubAccountRequester requester = new SubAccountRequester();
            requester.DownloadCompleteEvent += this.SubAccountRequesterDownloadCompleteEvent;

            _subAccountRequestHandler = new SubAccountRequestHandler(requester);
        }
        #endregion

        #region Start

        /// <summary>
        /// Returns immediately on null credentials, without attaching any handlers. Otherwise it
        /// runs the logon on a background thread and returns at once, so all results arrive through
        /// the events.
        /// </summary>
        public void Start(object credentials, string userEnvironment, string authentication)
        {
            if (credentials == null)
                return;

            // Start a new thread to attempt a connection to SECOM
            // Use ParameterizedThreadStart so that the login details can be passed in
            ParameterizedThreadStart pts = new ParameterizedThreadStart(this.StartLogonProcess);

            var thread = new Thread(pts) { IsBackground = true };

            // Attach events to commonly used code
            SecomConnection.Instance.ErrorMessage += this.InstanceErrorMessage;
            // These handlers are attached before the thread starts, so they are in place before
            // StartLogonProcess calls Connect and get the first connection result.
            SecomConnection.Instance.ConnectionAttemptFailed += this.InstanceConnectionAttemptFailed;
            SecomConnection.Instance.ConnectionAttemptSucceeded += this.InstanceConnectionAttemptSucceeded;
            SecomConnection.Instance.ReconnectionAttemptSucceeded += this.InstanceReconnectionAttemptSucceeded;

            _userEnvironment = userEnvironment;
            _authentication = authentication;
            // Clears the shared flag so that the exchange subscription in UmOnUpdateEvent can run
            // again for this logon.
            _exchangeInitialised = false;

            // Start connection...
            thread.Start(credentials);
        }

        /// <summary>
        /// Thread entry point. It tries REST, then falls back to the web service, checks that a KEK
        /// and L2 user name were obtained, parses the connection config, and starts a SECOM connect
        /// to the first configured endpoint. It returns without waiting; the connect result arrives
        /// through the SECOM handlers.
        /// </summary>
        private void StartLogonProcess(object credentials)
        {
            bool loginSucceeded = false;
            Object credentialSource = null;

            // The REST stage is always reported as started, even when the credentials turn out to
            // be the wrong type.
            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLogin,
                    new LogonStageMsgItem(true)));

            // Check we have the correct type
            UserCredentials userCredentials = credentials as UserCredentials;
            // Credentials come in as object because of ParameterizedThreadStart; anything that is
            // not a UserCredentials ends the attempt here.
            if (userCredentials == null)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLoginStatus,
                    new LogonStageMsgItem(false, "Invalid Login Credentials")));
                return;
            }

            // Attempt REST login first
            _loginResponse = this.PerformRestLogin(userCredentials.UserName, userCredentials.Password);

            bool webServiceFailover = false;
            if (_loginResponse == null)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLoginStatus,
                    new LogonStageMsgItem(false, "No Response or invalid response from REST service")));

                // If we got to this point, the user is not 2Fac enabled...so wipe the slate.
                UserManager.IsTwoFactorAuthentication = false;

                //
                // We failed with 2Fac, so we roll back to the Old Web Service Login
                //
                this.PerformWebServiceLogin(userCredentials.UserName.ToUpper(), userCredentials.Password.ToUpper());
                // Set whether or not the web-service login returned a client.
                webServiceFailover = true;

                if (_webServiceClient != null)
                {
                    credentialSource = _webServiceClient;
                    loginSucceeded = true;
                }

            }
            else
            {
                // REST answered, so the 2FA flag and client IP recorded on UserManager come from
                // its response.
                UserManager.IsTwoFactorAuthentication = _loginResponse.twoFactorAuthenticationClient;
                UserManager.ClientsIPAddress = _loginResponse.ipAddress;

                bool noGlobalErrors = (_loginResponse.globalErrors == null || _loginResponse.globalErrors.Count <= 0);

                if (noGlobalErrors)
                {
                    // Treats a missing status as authenticated. For example, status "" or null
                    // passes, "AUTHENTICATED" passes, and any other value fails. A failed check,
                    // like global errors, leaves loginSucceeded false without queuing a message
                    // here.
                    bool restAuthenticated = string.IsNullOrEmpty(_loginResponse.authenticationStatus) ||
                                                 (!string.IsNullOrEmpty(_loginResponse.authenticationStatus) &&
                                                  _loginResponse.authenticationStatus == "AUTHENTICATED");
                    if (restAuthenticated)
                    {
                        loginSucceeded = true;
                        credentialSource = _loginResponse;

                        _kek = _loginResponse.kek;
                        _l2Username = _loginResponse.L2UserName;
                    }

                }

            }

            // Check again that we have a KEK/L2 username so we can then do a connection
            if (credentialSource != null)
            {
                if (string.IsNullOrEmpty(_kek))
                {
                    loginSucceeded = false;
                    this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLoginStatus,
                                                                           new LogonStageMsgItem(false,
                                                                                                 "You are not setup with a valid L2 account, please contact the helpdesk (Ref: NOKEK)")));
                }

                if (string.IsNullOrEmpty(_l2Username))
                {
                    loginSucceeded = false;
                    this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLoginStatus,
                                                                           new LogonStageMsgItem(false,
                                                                                                 "You are not setup with a valid L2 account, please contact the helpdesk (Ref: NOUSER)")));
                }
            }

            if (loginSucceeded)
            {
                // Records the login response, REST or web service, as XML inside a FIX message
                // before the connection config is read.
                LogonInfo.Instance.WebServiceInfo = this.GenerateMessage(credentialSource);

                string connectionReason;

                // The environment name picks which config to parse. On failure, the reason text
                // from the parser becomes the REST status message.
                if (!L2ConnectionDetails.ParseConfigFile(_userEnvironment, ref _connections, out connectionReason))
                {
                    this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLoginStatus,
                                                                           new LogonStageMsgItem(false, connectionReason)));
                }
                else
                {

                    // webServiceFailover is set on the web-service path, whatever that login
                    // returned. Here it picks which stage, REST or web service, is reported as
                    // succeeded.
                    if (!webServiceFailover)
                    {
                        this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLoginStatus,
                                                                            new LogonStageMsgItem(true)));
                    }
                    else
                    {
                        this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                             new LogonStageMsgItem(true)));
                    }

                    // The SECOM start is queued before Connect is called. Its success or failure
                    // is reported later by InstanceConnectionAttemptSucceeded or
                    // InstanceConnectionAttemptFailed.
                    this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SecomConnect,
                                                                            new LogonStageMsgItem(true)));

                    try
                    {
                        // Always starts with entry 0. InstanceConnectionAttemptFailed moves on to
                        // the next entries. An empty list or missing Port or Timeout throws here
                        // and is reported as a SECOM error.
                        SecomConnection.Instance.Connect(_l2Username, _kek, _connections.ConnectionList[0].URL,
                                                            _connections.ConnectionList[0].Port.Value,
                                                            _connections.Reconnect.Timeout.Value);
                    }
                    catch (Exception ex)
                    {
                        this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SecomConnectStatus,
                                                                               new LogonStageMsgItem(false,
                                                                                                     "Error connecting to secom : " +
                                                                                                     ex.Message)));
                    }
                }
            }

        }

        /// <summary>
        /// Returns a response only when ProcessRestLoginError finds no fault. It resets RestAPI,
        /// logs in once with the internal-login override off, and if that fails for a user RestAPI
        /// marks as internal, logs in again with it on. Any exception is reported as a REST status
        /// message and gives null.
        /// </summary>
        private LoginResponse PerformRestLogin(string userName, string password)
        {
            //Do the main pre-login.
            try
            {
                RestAPI restApi = RestAPI.Instance;
                //Many users are configured as internal but ARE NOT, in both cases the initial login request will fail, this will retry allowing the users to login correctly
                MainSessionView msv = MainSessionView.Instance;

                restApi.OverrideInternalLogin(false);
                restApi.Reset();
             
                // The session environment is picked by GetEnvironment, so a user name containing
                // DEMO- always uses the Demo environment whatever the authentication setting is.
                msv.InitialiseSession(restApi, new SessionStateModel(
                    GetEnvironment(userName, restApi, _authentication)));

                LoginResponse retVal = msv.DoLogin(new Login(userName, password));

                bool processRestLoginError = ProcessRestLoginError(retVal);
                if (processRestLoginError)
                {
                    // Cleared so that a failed first attempt gives null even if the second attempt
                    // does not run.
                    retVal = null;
                }
                
                if (processRestLoginError && restApi.IsInternalUser)
                {
                    // The second attempt rebuilds the session after the override changes, then
                    // runs the same error check on the new response.
                    restApi.OverrideInternalLogin(true);
                    msv.InitialiseSession(restApi, new SessionStateModel(
                                                     GetEnvironment(userName, restApi, _authentication)));
                    retVal = msv.DoLogin(new Login(userName, password));

                    processRestLoginError = ProcessRestLoginError(retVal);
                    if (processRestLoginError)
                    {
                        retVal = null;
                    }

                }

                return retVal;
            }
            catch (Exception ex)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.RestLoginStatus,
                                                                   new LogonStageMsgItem(false,
                                                                                         "Error with REST login : " +
                                                                                         ex.Message)));
            }

            return null;
        }

        /// <summary>
        /// Returns true for a null response, for a non-empty error from MainSessionView, or for a
        /// response missing its KEK or L2 user name. Only a response that passes all three counts
        /// as a usable REST login.
        /// </summary>
        private bool ProcessRestLoginError(LoginResponse response)
        {
            bool isError = false;
            if (response != null)
            {
                string error = MainSessionView.Instance.ProcessRestLoginError(response);
                if (!string.IsNullOrEmpty(error))
                {
                    isError = true;
                }
                else if (string.IsNullOrEmpty(response.kek) || string.IsNullOrEmpty(response.L2UserName))
                {
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }

            return isError;
        }

        /// <summary>
        /// The web-service stage's first status message is a false item that says failover has
        /// started, not that it failed. Only a non-null client copies the KEK and user name into
        /// the shared fields.
        /// </summary>
        private void PerformWebServiceLogin(string userName, string password)
        {
            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLogin,
                                                                   new LogonStageMsgItem(true)));

            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                   new LogonStageMsgItem(false,
                                                                                         "Performing Failover login with Web authentication service")));
            // Both values are upper-cased again here; this has no effect when the caller has
            // already upper-cased them.
            _webServiceClient = this.GetWebKey(userName.ToUpper(), password.ToUpper());
            if (_webServiceClient != null)
            {
                _kek = _webServiceClient.Kek;
                _l2Username = _webServiceClient.L2UserName;
            }
        }

        // Fallback option only if the REST login fails
        private AuthenticatedL2Client GetWebKey(string strUserName, string strPassword)
        {
            try
            {
                // Adds this instance's validator to the process-wide callback on each call, so it
                // affects every HTTPS request in the process while it is attached.
                ServicePointManager.ServerCertificateValidationCallback +=
                    this.ValidateRemoteCertificate;

                // The service URL is chosen by the authentication setting through
                // GetWebServiceUrl.
                AuthenticationService authServ = new AuthenticationService
                {
                    Url = this.GetWebServiceUrl(_authentication)
                };

                // Uses the system proxy with the current Windows user's credentials and a 15,000
                // ms timeout.
                IWebProxy myProxy = WebRequest.GetSystemWebProxy();
                myProxy.Credentials = CredentialCache.DefaultCredentials;
                authServ.Proxy = myProxy;

                authServ.Timeout = 15000;

                return authServ.authenticateGetKey(strUserName, strPassword);
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(ex.Message);
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                       new LogonStageMsgItem(false,
                                                                                             "Authentication Server Not Found: " +
                                                                                             ex.Message)));
            }
            catch (WebException ex)
            {
                Console.WriteLine(ex.Message);
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                       new LogonStageMsgItem(false,
                                                                                             "Authentication Server Not Found: " +
                                                                                             ex.Message)));
            }
            catch (InvalidOperationException ex)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                       new LogonStageMsgItem(false,
                                                                                             "The Authentication Server Returned An Error - Check Your Username & Password: " +
                                                                                             ex.Message)));
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // SOAP faults may carry an ErrorCode child in their detail. Known codes are turned
                // into readable messages; an unknown code gets a generic one.
                var xmlNode = ex.Detail;
                if (xmlNode != null && xmlNode.HasChildNodes)
                {
                    var node = xmlNode.SelectSingleNode("ErrorCode");
                    if (null != node)
                    {
                        switch (node.InnerText)
                        {
                            case "UNSPECIFIED":
                                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                                       new LogonStageMsgItem(false,
                                                                                                             "An unknown exception has occured on the authentication server\nPlease contact you account administrator for assistance")));
                                break;
                            case "INVALID_PASSWORD":
                                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                                       new LogonStageMsgItem(false,
                                                                                                             "Invalid Password")));
                                break;
                            case "MAXIMUM_ATTEMPTS":
                                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                                       new LogonStageMsgItem(false,
                                                                                                             "Maximum Attempts Exceeded")));
                                break;
                            case "INVALID_USER":
                                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                                       new LogonStageMsgItem(false,
                                                                                                             "Invalid User Name")));
                                break;
                            case "SUSPENDED":
                                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                                       new LogonStageMsgItem(false,
                                                                                                             "Account Suspended")));
                                break;
                            case "ALIAS_IN_USE":
                                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                                       new LogonStageMsgItem(false,
                                                                                                             "Alias in use")));
                                break;
                            default:
                                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                                       new LogonStageMsgItem(false,
                                                                                                             "Unknown Web Service Exception\nPlease contact you account administrator for assistance")));
                                break;
                        }
                    }
                }
                // Queued for every SOAP fault, so a fault with a known code produces two messages:
                // the mapped text, then the raw exception message.
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.WebserviceLoginStatus,
                                                                       new LogonStageMsgItem(false, ex.Message)));
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Accepts the server certificate only when the TLS check found no policy errors.
        /// </summary>
        private bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            return policyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Runs when SECOM connects, and again on reconnect. It marks SECOM as connected, collects
        /// the Windows user and host name, subscribes to Management messages, and sends a FIX logon
        /// (type A) to the UserManager server. The reply arrives in OnBusinessMessage.
        /// </summary>
        private void InstanceConnectionAttemptSucceeded()
        {
            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SecomConnectStatus,
                new LogonStageMsgItem(true)));

            #region Get Username

            string username = string.Empty;
            try
            {
                // A failure here is reported but does not stop the logon; an empty user name
                // becomes placeholder text in the user text.
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                if (current != null)
                {
                    username = current.Name;
                }
            }
            catch (Exception ex)
            {
            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                    new LogonStageMsgItem(false, "Problem getting user name: " + ex)));
            }

            #endregion

            #region Get Host Name

            try
            {
                _hostName = Dns.GetHostName();
            }
            catch (Exception ex)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                    new LogonStageMsgItem(false, "Problem getting host name : " + ex)));
            }
            #endregion

            try
            {
                // The subscription is made before the logon is sent, so that the UserManager reply
                // is not missed.
                SecomConnection.Instance.AddInterest(InterestGroupName.Management, "TX", this.OnBusinessMessage);

                const string separator = ", ";
                var frameworkVersions = string.Join(separator, GetDotNetFrameworkVersions().ToArray());

                // For example, user DOMAIN\bob on host PC1 gives "DOMAIN\bob, PC1, .NET " followed
                // by the versions from GetDotNetFrameworkVersions joined with ", ".
                _userText = string.Format("{0}, {1}, .NET {2}",
                                          String.IsNullOrEmpty(username) ? "Error Getting User Name" : username,
                                          String.IsNullOrEmpty(_hostName) ? "Error Getting Host Name" : _hostName,
                                          frameworkVersions);

                //Do the main pre-login.
                FixMessage msgIn = new FixMessage();
                msgIn.Set(FixTag.MsgType, "A");
                // The L2 user name from the login is sent as both SenderCompID and SenderSubID.
                msgIn.Set(FixTag.SenderCompID, _l2Username);
                msgIn.Set(FixTag.SenderSubID, _l2Username);
                msgIn.Set(FixTag.Tag20003, this._patchVersionNum);
                msgIn.Set(FixTag.Text, this._userText);
                msgIn.Set(FixTag.Tag10075, "2");

                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLogin,
                    new LogonStageMsgItem(true)));

                SecomConnection.Instance.SendMessage(msgIn.ToString(), InterestGroupName.Management, UserManager.UserManagerServerName);
            }
            catch (Exception ex)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                    new LogonStageMsgItem(false, "Error with User Manager login : " + ex)));
            }
        }

        /// <summary>
        /// A reconnect repeats the whole UserManager logon, adding the message interest again and
        /// sending a new logon message.
        /// </summary>
        private void InstanceReconnectionAttemptSucceeded()
        {
            this.InstanceConnectionAttemptSucceeded();
        }

        /// <summary>
        /// Five codes get special treatment: 30070 and 30071 are reported as SECOM failures with
        /// their own text, and 30043, 30044 and 30045 trigger a reconnect without any message. Any
        /// other code is reported with its number.
        /// </summary>
        private void InstanceErrorMessage(int errorCode)
        {
            if (errorCode == 30044 || errorCode == 30043 || errorCode == 30070 || errorCode == 30045 || errorCode == 30071)
            {
                if (errorCode == 30071 || errorCode == 30070)
                {
                    string errortext = errorCode == 30071 ? "An alternate logon has logged you off." : errorCode == 30070 ? "Your connection to L2 has been terminated\nPlease Contact your account administrator for further assistance" : "You have been disconnected - attempting to reconnect...";
                    this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SecomConnectStatus,
                     new LogonStageMsgItem(false, "Error connecting to SECOM : " + errortext)));
                }
                else
                {
                    SecomConnection.Instance.ReConnect();
                }
            }
            else
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SecomConnectStatus,
                 new LogonStageMsgItem(false, "Error connecting to SECOM : Errorcode = " + errorCode)));
            }
        }

        /// <summary>
        /// Called for each failed connect. It moves to the next entry in the connection list and
        /// connects again with the same credentials and timeout. With three entries, the first
        /// failure tries entry 1, the second tries entry 2, and the third reports the final
        /// failure.
        /// </summary>
        private void InstanceConnectionAttemptFailed()
        {
            this._connectionIndexAttempt++;

            if (this._connectionIndexAttempt < this._connections.ConnectionList.Count)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SecomConnectStatus,
                                                                       new LogonStageMsgItem(false,
                                                                                             string.Format(
                                                                                                 "Failure connecting to SECOM with URL {0}, now trying {1}",
                                                                                                 _connections.ConnectionList[this._connectionIndexAttempt - 1].URL,
                                                                                                 _connections.ConnectionList[this._connectionIndexAttempt].URL))));

                SecomConnection.Instance.Connect(_l2Username, _kek,
                                                 _connections.ConnectionList[this._connectionIndexAttempt].URL,
                                                 _connections.ConnectionList[this._connectionIndexAttempt].Port.Value,
                                                 this._connections.Reconnect.Timeout.Value);
            }
            else
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SecomConnectStatus,
                                                                       new LogonStageMsgItem(false,
                                                                                          "Failure connecting to SECOM")));
            }
        }

        /// <summary>
        /// Handles UserManager replies on the Management group. It rejects XML-shaped text,
        /// unparsable text and logout replies, ignores sub-account messages, and requires the
        /// Tag10512 and Text fields. A complete reply is stored as the SECOM logon info, and the
        /// sub-account stage is then started or skipped.
        /// </summary>
        private void OnBusinessMessage(string theMessage, string theGroup, int messageId, string theServer)
        {
            // Text that starts with < and ends with > is treated as a wrong-format reply, not FIX.
            if (theMessage.StartsWith("<") && theMessage.EndsWith(">"))
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                    new LogonStageMsgItem(false, "UserManager login response has invaild format")));
                return;
            }
            FixMessage message;
            try
            {
                message = new FixMessage(theMessage);
            }
            catch
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                    new LogonStageMsgItem(false, "Error creating fix message from UserManager login response")));
                return;
            }
            
            if (message.Exists(FixTag.MsgType) && message.GetEntry(FixTag.MsgType).Value == LOGOUT_MSGTYPE)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                    new LogonStageMsgItem(false, "UserManager login response has message type = 5")));
                return;
            }

            // Sub-account replies arrive on the same subscription; they are left alone here so
            // they are not mistaken for a logon reply.
            if (message.Exists(FixTag.MsgType) && message.GetEntry(FixTag.MsgType).Value == SubAccountRequester.MessageTypeUusad)
            {
                return;
            }

            bool success = true;

            FixEntry loginId = null;
            // SubscriberDestination is optional. Its presence decides later whether the
            // sub-account download is requested or skipped.
            bool hasSubscriberDestination = message.TryGet(FixTag.SubscriberDestination, ref loginId);

            FixEntry ruleEntry = null;
            // The &= keeps success false once either required field is missing; both lookups run
            // either way.
            success &= message.TryGet(FixTag.Tag10512, ref ruleEntry);

            FixEntry exchangeUserDetails = null;
            success &= message.TryGet(FixTag.Text, ref exchangeUserDetails);

            if (success == false)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                    new LogonStageMsgItem(false, USER_MANAGER_LOGON_MISSING_DATA)));
                return;
            }

            FixEntry nextOrderId = null;

            message.TryGet(FixTag.NextAvailableOrderId, ref nextOrderId);
            // Optional order and quote ID seeds. A missing or non-integer value leaves the
            // UserManager counters unchanged.
            if (nextOrderId != null)
            {
                int orderID;
                if (int.TryParse(nextOrderId.Value, out orderID))
                    UserManager.SetOrderID(orderID);
            }

            FixEntry nextQuoteId = null;
            message.TryGet(FixTag.NextAvailableQuoteId, ref nextQuoteId);
            if (nextQuoteId != null)
            {
                int quoteID;
                if (int.TryParse(nextQuoteId.Value, out quoteID))
                    UserManager.SetQuoteID(quoteID);
            }

            string env;
            // Both values may be missing; a missing value shows up as an empty field in the string
            // built below.
            message.TryGet(FixTag.ApplyChangeToChildEntry, out env);

            string appName;
            message.TryGet(FixTag.Account, out appName);

            // Five comma-separated fields: app name, L2 user, Y or N for the CNX_Dated_Flag
            // feature in the Text XML, the Tag10512 value, and the environment. For example, app
            // APP, user U1, feature present, rule R and env E give "APP,U1,Y,R,E".
            string usercol = string.Format("{0},{1},{2},{3},{4}", appName, _l2Username, exchangeUserDetails.Value.Contains("<Feature>CNX_Dated_Flag</Feature>") ? "Y" : "N",
                ruleEntry.Value, env);

            if (hasSubscriberDestination && loginId != null)
            {
                var oldText = loginId.Value;
                // Appends the user fields to any existing destination with a * separator. "X"
                // becomes "X*APP,U1,Y,R,E", while an empty value becomes just "APP,U1,Y,R,E".
                oldText = oldText + (string.IsNullOrEmpty(oldText) ? string.Empty : "*") + usercol;
                message.Set(FixTag.SubscriberDestination, oldText);
            }

            string overrideExchStrings;
            if (message.TryGet(FixTag.NoRelsRequested, out overrideExchStrings))
            {
                UserManager.SetOpenOverrideExchanges(overrideExchStrings);
            }

            // The stored text includes the rewritten SubscriberDestination.
            this._logonMessage = message.ToString();
            LogonInfo.Instance.SecomInfo = this._logonMessage;

            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                new LogonStageMsgItem(true)));
            // From here on, Dispose will send a logout.
            _userManagerLoggedIn = true;

            try
            {
                // Without a SubscriberDestination, the sub-accounts are requested and the chain
                // continues from the requester's completion event. With one, the completion
                // handler is called directly, so the download is skipped but the later stages
                // still run.
                if (!hasSubscriberDestination)
                {
                    if (this._subAccountRequestHandler != null)
                    {
                        this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SubAccountsRequested,
                            new LogonStageMsgItem(true)));

                        this._subAccountRequestHandler.RequestSubAccounts(_l2Username, this._hostName,
                                                                          this._patchVersionNum, this._userText,
                                                                          usercol);
                    }
                }
                else
                {
                    SubAccountRequesterDownloadCompleteEvent(this, null);
                }
            }
            catch (Exception ex)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SubAccountsRequested,
                    new LogonStageMsgItem(false, "Error retreiving Sub Accounts : " + ex)));
            }
        }

        /// <summary>
        /// Reached from the requester's completion event or directly from OnBusinessMessage. It
        /// replaces any previous UserManager with a new one whose updates drive the exchange
        /// download.
        /// </summary>
        private void SubAccountRequesterDownloadCompleteEvent(object sender, EventArgs e)
        {
            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.SubAccountsRequestedStatus,
                new LogonStageMsgItem(true)));

            this._usermanager?.Dispose();
            this._usermanager = new UserManager(this.UmOnUpdateEvent);
        }

        #region Exchanges

        /// <summary>
        /// Only the first update after Start or Dispose subscribes to the exchange download. If
        /// subscribing throws, the flag stays false, so the next update tries again.
        /// </summary>
        private void UmOnUpdateEvent(IUpdate update)
        {
            lock (ExchangeLock)
            {
                if (!_exchangeInitialised)
                {
                    try
                    {
                        this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.ExchangesDownload,
                            new LogonStageMsgItem(true)));

                        ExchangeDefinitionService.Instance(false).OnDownloadComplete += this.Exchanges_OnDownloadComplete;

                        _exchangeInitialised = true;
                    }
                    catch (Exception ex)
                    {
                        this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.ExchangesDownloadStatus, new LogonStageMsgItem(false, "Error in Exchanges Download :  " + ex.Message)));
                    }
                }    
            }
        }

        /// <summary>
        /// When exchanges finish, the instrument stage starts. The completion handler is attached
        /// before Environment and User are set on the instrument service.
        /// </summary>
        private void Exchanges_OnDownloadComplete()
        {
            try
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.ExchangesDownloadStatus,
                    new LogonStageMsgItem(true)));

                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.InstrumentsDownload,
                    new LogonStageMsgItem(true)));

                InstrumentDefinitionService.Instance.OnDownloadComplete += this.Instruments_OnDownloadComplete;
                InstrumentDefinitionService.Instance.Environment = _userEnvironment;
                InstrumentDefinitionService.Instance.User = _l2Username;
            }
            catch (Exception ex)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.InstrumentsDownloadStatus, new LogonStageMsgItem(false, "Error in Instruments Download :  " + ex.Message)));
            }
        }

        private void Instruments_OnDownloadComplete()
        {
            this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.InstrumentsDownloadStatus,
                new LogonStageMsgItem(true)));
        }
        #endregion

        /// <summary>
        /// The DEMO- check ignores case because of ToUpper. For example, "demo-jo" selects
        /// Environments["Demo"], and "jo" selects the entry named by the authentication setting.
        /// </summary>
        private Environment GetEnvironment(string userName, RestAPI restApi, string authentication)
        {
            return userName.ToUpper().Contains("DEMO-") ? restApi.Environments["Demo"] : restApi.Environments[authentication];
        }
        #endregion

        #region Support Methods

        #region Generate Messages

        /// <summary>
        /// Wraps the login response in a FIX message of type U+. Its Text field holds an XML
        /// document with a Doc root and one element per readable public property; a null response
        /// gives an empty Text.
        /// </summary>
        private string GenerateMessage(object response)
        {
            FixMessage message = new FixMessage();
            message.Set(FixTag.MsgType, LOGON_DETAILS_REQUEST);

            if (response != null)
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration docNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);

                XmlElement root = doc.CreateElement("Doc");

                doc.InsertBefore(docNode, doc.DocumentElement);
                doc.AppendChild(root);

                XmlElement element = doc.DocumentElement;
                this.ListProperties(response, doc, ref element);

                message.Set(FixTag.Text, doc.InnerXml);
            }
            else
            {
                message.Set(FixTag.Text, "");
            }


            return message.ToString();
        }

        /// <summary>
        /// Adds one child element per readable property, named after the property, with the value's
        /// ToString as text. A null value gives an empty element, and a property of type L2User is
        /// expanded into nested elements instead of being converted to text.
        /// </summary>
        private void ListProperties(object objectToInspect, XmlDocument doc, ref XmlElement parent)
        {
            Type type = objectToInspect.GetType();

            PropertyInfo[] props = type.GetProperties();

            foreach (PropertyInfo prop in props)
            {
                if (prop.CanRead)
                {
                    XmlElement element = doc.CreateElement(prop.Name);

                    object val = prop.GetValue(objectToInspect, null);

                    if (null != val)
                    {

                        if (prop.PropertyType == typeof(L2User))
                        {
                            this.ListProperties(val, doc, ref element);
                        }
                        else
                        {
                            element.AppendChild(doc.CreateTextNode(val.ToString()));
                        }
                    }

                    parent.AppendChild(element);
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads the .NET Framework setup keys under NDP from HKLM and returns display strings for
        /// installed versions. A missing key gives an empty list, and any failure is reported as a
        /// UserManager status message with whatever was collected so far returned.
        /// </summary>
        private List<string> GetDotNetFrameworkVersions()
        {
            var versionList = new List<string>();
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
                {
                    if (key == null) return versionList;

                    foreach (string versionKeyName in key.GetSubKeyNames())
                    {
                        // Only subkeys whose names start with v are version entries.
                        if (!versionKeyName.StartsWith("v"))
                            continue;

                        using var subKey = key.OpenSubKey(versionKeyName);
                        if (subKey == null) continue;
                        string version = subKey.GetValue("Version", string.Empty).ToString();
                        string service = subKey.GetValue("SP", string.Empty).ToString();
                        string isInstalled = subKey.GetValue("Install", string.Empty).ToString();

                        // A top-level entry is listed only when Install is 1 and SP is set, as
                        // "name (version SPn)".
                        if ((!string.Empty.Equals(isInstalled)) && (!string.Empty.Equals(service)) &&
                            (string.Equals(isInstalled, "1")))
                        {
                            versionList.Add(string.Format("{0} ({1} SP{2})",
                                versionKeyName, version, service));
                        }

                        // Entries that have their own Version are done. Entries without one store
                        // their version in subkeys, which are scanned below.
                        if (!string.Empty.Equals(version)) continue;
                        foreach (string subKeyName in subKey.GetSubKeyNames())
                        {
                            using var tsubKey = subKey.OpenSubKey(subKeyName);
                            if (tsubKey == null) continue;
                            // When a subkey has no Version, service keeps the SP read from the
                            // parent key.
                            version = tsubKey.GetValue("Version", string.Empty).ToString();
                            
                            if (!string.Empty.Equals(version))
                                service = tsubKey.GetValue("SP", string.Empty).ToString();
                            isInstalled = tsubKey.GetValue("Install", string.Empty).ToString();

                            // For example, a subkey Full with Install 1 and an empty SP is listed
                            // as "v4 Full (version)". A subkey with no Install value is skipped.
                            if (string.Empty.Equals(isInstalled))
                            {
                                // no install info, usually the
                                // case for client version
                            }
                            else if ((!string.Empty.Equals(service)) && (string.Equals(isInstalled, "1")))
                            {
                                versionList.Add(string.Format(" {0} {1} ({2} SP{3})",
                                    versionKeyName, subKeyName, version, service));
                            }
                            else if (string.Equals(isInstalled, "1"))
                            {
                                versionList.Add(string.Format("{0} {1} ({2})",
                                    versionKeyName, subKeyName, version));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this._logonStageEventQueue.Enqueue(new LogonStageEvent(this.UserManagerLoginStatus,
                new LogonStageMsgItem(false, "Failed to retrieve .NET Framework Version: " + ex.Message)));                
            }

            return versionList;
        }

        /// <summary>
        /// Maps the authentication setting to the service URL; an unrecognised name falls back to
        /// the Production URL.
        /// </summary>
        private string GetWebServiceUrl(string environment)
        {
            switch (environment)
            {
                case "Production":
                    return "https://www.authservice.example/enterprise/webservices9/AuthenticationService";
                case "Pre-Production":
                    return "https://web.authservice.example/enterprise/webservices9/AuthenticationService";
                case "Test":
                    return "https://net.authservice.example/enterprise/webservices9/AuthenticationService";
                case "Demo":
                    return "https://demo.authservice.example/enterprise/webservices9/AuthenticationService";
                default:
                    return "https://www.authservice.example/enterprise/webservices9/AuthenticationService";
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The finalizer runs only the non-managed part of Dispose, which still sends the logout if
        /// needed and destroys the SECOM instance.
        /// </summary>
        ~LogonDiagnosticsService()
        {
            Dispose(false);
        }

        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly",
            Justification = "Not Required Here")]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, it marks the REST login failed, detaches every handler this class
        /// attached, disposes the shared lookup services and the UserManager, and clears the
        /// exchange flag. The logout and SECOM teardown run on both paths. _disposed keeps the body
        /// to a single run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (InstanceLock)
            {
                if (!this._disposed)
                {
                    if (disposing)
                    {
                        //Force invalidate the security session.
                        RestAPI.Instance.LoginState = Login.LoginStates.LOGIN_STATE_FAILED;
                        
                        InstrumentDefinitionService.Instance.OnDownloadComplete -= this.Instruments_OnDownloadComplete;
                        ExchangeDefinitionService.Instance(false).OnDownloadComplete -= this.Exchanges_OnDownloadComplete;
                        InstrumentDefinitionService.DisposeInstance();
                        ExchangeDefinitionService.DisposeInstance();
                        SegmentToExchangeLookup.DisposeInstance();
                        SegmentLookup.DisposeInstance();
                        if (_usermanager != null)
                        {
                            _usermanager.Dispose();
                        }
                        _exchangeInitialised = false;

                        SecomConnection.Instance.ErrorMessage -=
                            this.InstanceErrorMessage;
                        SecomConnection.Instance.ConnectionAttemptFailed -=
                            this.InstanceConnectionAttemptFailed;
                        SecomConnection.Instance.ConnectionAttemptSucceeded -=
                            this.InstanceConnectionAttemptSucceeded;
                        SecomConnection.Instance.ReconnectionAttemptSucceeded -=
                            this.InstanceReconnectionAttemptSucceeded;
                    }

                    // The logout is sent before the interest is removed and the SECOM instance is
                    // destroyed, because both of those remove the route it needs.
                    if (_userManagerLoggedIn)
                    {
                        FixMessage msgOut = new FixMessage();
                        msgOut.Set(FixTag.MsgType, LOGOUT_MSGTYPE);
                        msgOut.Set(FixTag.SenderCompID, _l2Username);
                        msgOut.Set(FixTag.SenderSubID, _l2Username);
                        msgOut.Set(FixTag.Tag20003, this._patchVersionNum);

                        SecomConnection.Instance.SendMessage(msgOut.ToString(), InterestGroupName.Management, UserManager.UserManagerServerName);
                    }

                    // OnBusinessMessage is removed from the Management interest here on both
                    // paths.
                    SecomConnection.Instance.RemoveInterest(InterestGroupName.Management, this.OnBusinessMessage);
                    SecomConnection.Instance.StopAllMessages();
                    SecomConnection.DestroyInstance();

                    this._disposed = true;
                }
            }
        }
        #endregion
    }
}
