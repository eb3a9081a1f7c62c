namespace Troubleshooter.LogonProcess
{
	using Troubleshooter.LogonProcess.Events;

	/// <summary>
	/// Logon task controller.
	/// </summary>
	internal class LogonDiagnosticsController
	{
		/// <summary>
		/// The _view.
		/// </summary>
		private readonly ILogonDiagnosticsView _view;

		/// <summary>
		/// The _service.
		/// </summary>
		private readonly ILogonDiagnosticsService _service;

		/// <summary>
		/// Initializes a new instance of the <see cref="LogonDiagnosticsController"/> class.
		/// </summary>
		/// <param name="view">
		/// The view.
		/// </param>
		internal LogonDiagnosticsController(ILogonDiagnosticsView view)
			: this(view, new LogonDiagnosticsService())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LogonDiagnosticsController"/> class.
		/// </summary>	
		/// <param name="view">
		/// The view.
		/// </param>
		/// <param name="service">
		/// The service.
		/// </param>
		internal LogonDiagnosticsController(ILogonDiagnosticsView view, ILogonDiagnosticsService service)
		{
			// The view is stored without a check; a null view only fails later, when the first
			// event is forwarded to it.
			this._view = view;
			// The service must not be null, because the subscriptions below use it at once.
			this._service = service;
			// Every handler is attached here, before Start can run, so no stage event raised by
			// the service is missed. Handlers are never detached, so the service keeps this
			// controller and its view reachable for as long as the service itself is reachable.
			this._service.RestLogin +=
				this.AuthenticationServiceRestLogin;
			this._service.WebserviceLogin +=
				this.ServiceOnWebserviceLogin;
			this._service.SecomConnect +=
				this.AuthenticationServiceSecomConnect;
			this._service.UserManagerLogin +=
				this.AuthenticationServiceUserManagerLogin;
			this._service.SubAccountsRequested +=
				this.AuthenticationServiceSubAccountsRequested;
			this._service.ExchangesDownload +=
				this.AuthenticationServiceExchangesDownload;
			this._service.InstrumentsDownload +=
				this.AuthenticationServiceInstrumentsDownload;

			// Each stage raises two events: the one subscribed above announces the stage, and the
			// matching status event reports its progress or result. Each event goes to the view
			// member for the same stage.
			this._service.RestLoginStatus +=
				this.AuthenticationServiceRestLoginStatus;
			this._service.WebserviceLoginStatus +=
				this.ServiceOnWebserviceLoginStatus;
			this._service.SecomConnectStatus +=
				this.AuthenticationServiceSecomConnectStatus;
			this._service.UserManagerLoginStatus +=
				this.AuthenticationServiceUserManagerLoginStatus;
			this._service.SubAccountsRequestedStatus +=
				this.AuthenticationServiceSubAccountsRequestedStatus;
			this._service.ExchangesDownloadStatus +=
				this.AuthenticationServiceExchangesDownloadStatus;
			this._service.InstrumentsDownloadStatus +=
				this.AuthenticationServiceInstrumentsDownloadStatus;
		}

		/// <summary>
		/// The service on webservice login.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ServiceOnWebserviceLoginStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			// The webservice login stage is shown through the view's failover weblogic status
			// member, not a member named after webservice login.
			this._view.AuthenticationServiceFailoverWeblogicStatus(caller, e);
		}

		/// <summary>
		/// Starts the specified credentials.
		/// </summary>
		/// <param name="credentials">
		/// The credentials.
		/// </param>
		/// <param name="userEnvironment">
		/// The user environment.
		/// </param>
		/// <param name="authentication">
		/// The authentication.
		/// </param>
		internal void Start(object credentials, string userEnvironment, string authentication)
		{
			// Results come back only through the events subscribed in the constructor, so the view
			// must be ready to receive them before this is called.
			this._service.Start(credentials, userEnvironment, authentication);
		}

		/// <summary>
		/// The authentication service instruments download status.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceInstrumentsDownloadStatus(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			// Like every handler in this class, this calls the view on whichever thread the
			// service raised the event on; nothing here marshals the call onto the UI thread.
			this._view.AuthenticationServiceInstrumentsDownloadStatus(caller, e);
		}

		/// <summary>
		/// The authentication service exchanges download status.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceExchangesDownloadStatus(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceExchangesDownloadStatus(caller, e);
		}

		/// <summary>
		/// The authentication service sub accounts requested status.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceSubAccountsRequestedStatus(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceSubAccountsRequestedStatus(caller, e);
		}

		/// <summary>
		/// The authentication service user manager login status.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceUserManagerLoginStatus(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceUserManagerLoginStatus(caller, e);
		}

		/// <summary>
		/// The authentication service secom connect status.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceSecomConnectStatus(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceSecomConnectStatus(caller, e);
		}

		/// <summary>
		/// The authentication service rest login status.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceRestLoginStatus(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceRestLoginStatus(caller, e);
		}

		/// <summary>
		/// The authentication service instruments download.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceInstrumentsDownload(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceInstrumentsDownload(caller, e);
		}

		/// <summary>
		/// The authentication service exchanges download.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceExchangesDownload(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceExchangesDownload(caller, e);
		}

		/// <summary>
		/// The authentication service sub accounts requested.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceSubAccountsRequested(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceSubAccountsRequested(caller, e);
		}

		/// <summary>
		/// The authentication service user manager login.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceUserManagerLogin(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceUserManagerLogin(caller, e);
		}

		/// <summary>
		/// The authentication service secom connect.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceSecomConnect(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceSecomConnect(caller, e);
		}

		/// <summary>
		/// The service on webservice login.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ServiceOnWebserviceLogin(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			// Pairs with the status handler above: both webservice login events go to the view's
			// failover weblogic members.
			this._view.AuthenticationServiceFailoverWeblogic(caller, e);
		}

		/// <summary>
		/// The authentication service rest login.
		/// </summary>
		/// <param name="caller">
		/// The caller.
		/// </param>
		/// <param name="e">
		/// The event args.
		/// </param>
		public void AuthenticationServiceRestLogin(
			object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			this._view.AuthenticationServiceRestLogin(caller, e);
		}
	}
}
