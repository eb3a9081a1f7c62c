/*
 * Runs a staged logon diagnostics test and shows the progress of each stage in an embedded
 * control. OnLoad fits the control to the form and subscribes to its Send, Cancel and Reset
 * events. Send builds a new diagnostics service and a controller that takes this form as its view,
 * then starts the controller with the entered credentials, environment and authentication choice.
 * The public ILogonDiagnosticsView methods come in pairs per stage: one shows the stage's labels
 * and icon in the processing state, and a matching Status method marks the stage as accepted or
 * rejected. Reset disposes the service and clears both references; it runs on Reset, on Cancel and
 * when the form closes.
 */
using System;
using System.Windows.Forms;
using Troubleshooter.LogonProcess.Events;

namespace Troubleshooter.LogonProcess
{
	public class RestLogon : Form, ILogonDiagnosticsView
	{
		private RestLogonControl restLogonControl1;
		/// <summary>
		/// Set by Send and disposed and nulled by Reset; null means there is no run to tear down.
		/// </summary>
		private LogonDiagnosticsService _authenticationService;
		private LogonDiagnosticsController _diagnosticsController;
		private System.ComponentModel.IContainer components = null;
		
		public RestLogon()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (restLogonControl1 != null)
			{
				restLogonControl1.Width  = Width;
				restLogonControl1.Height = Height;
				restLogonControl1.Left 		 = 0;
				restLogonControl1.Top		 = 0;
				// These subscriptions are made here rather than in InitializeComponent, and
				// RestLogonFormClosing removes them.
				restLogonControl1.Send		+= new RestLogonSendDlg(RestLogonControl1Send);
				restLogonControl1.Cancel	+= new RestLogonCancelDlg(RestLogonControl1Cancel);
				restLogonControl1.Reset		+= new RestLogonResetDlg(RestLogonControl1Reset);
			}
		}

		private void RestLogonControl1Send(string username, string password, string environment, string authentication)
		{
			// Every Send replaces the service and controller fields with a new pair, so Reset only
			// disposes the most recent service.
			_authenticationService = new LogonDiagnosticsService();
			_diagnosticsController = new LogonDiagnosticsController(this, _authenticationService);

			if (_diagnosticsController != null)
			{
				_diagnosticsController.Start(new UserCredentials(username, password), environment, authentication);
			}
		}

		/// <summary>
		/// Invoke blocks the calling thread until the UI update has run, so the status changes
		/// appear in the order they are reported.
		/// </summary>
		public void AuthenticationServiceInstrumentsDownloadStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateStatusUi(restLogonControl1.LblInstrumentsStatus, 
					restLogonControl1.ImgInstrumentsStatus, e)));
			}
			else
			{
				UpdateStatusUi(restLogonControl1.LblInstrumentsStatus, 
					restLogonControl1.ImgInstrumentsStatus, e);
			}
		}

		public void AuthenticationServiceExchangesDownloadStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateStatusUi(restLogonControl1.LblExchangesStatus, 
					restLogonControl1.ImgExchangesStatus, e)));
			}
			else
			{
				UpdateStatusUi(restLogonControl1.LblExchangesStatus, 
					restLogonControl1.ImgExchangesStatus, e);
			}
		}

		public void AuthenticationServiceSubAccountsRequestedStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateStatusUi(restLogonControl1.LblSubAccountsStatus, 
					restLogonControl1.ImgSubAccountsStatus, e)));
			}
			else
			{
				UpdateStatusUi(restLogonControl1.LblSubAccountsStatus, 
					restLogonControl1.ImgSubAccountsStatus, e);
			}
		}

		public void AuthenticationServiceUserManagerLoginStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateStatusUi(restLogonControl1.LblUserManagerStatus, 
					restLogonControl1.ImgUserManagerStatus, e)));
			}
			else
			{ 
				UpdateStatusUi(restLogonControl1.LblUserManagerStatus, 
					restLogonControl1.ImgUserManagerStatus, e);
			}
		}

		public void AuthenticationServiceSecomConnectStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateStatusUi(restLogonControl1.LblSecomStatus, 
					restLogonControl1.ImgSecomStatus, e)));
			}
			else
			{
				UpdateStatusUi(restLogonControl1.LblSecomStatus, 
					restLogonControl1.ImgSecomStatus, e);
			}
		}

		public void AuthenticationServiceRestLoginStatus(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateStatusUi(restLogonControl1.LblRestStatus, restLogonControl1.ImgRestStatus, e)));
			}
			else
			{
				UpdateStatusUi(restLogonControl1.LblRestStatus, restLogonControl1.ImgRestStatus, e);
			}
		}
		
		/// <summary>
		/// Starts a stage: the stage label, its status label and its icon are made visible, and the
		/// icon shows processing with the event's message.
		/// </summary>
		public void AuthenticationServiceInstrumentsDownload(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateUi(restLogonControl1.LblInstruments, 
					restLogonControl1.LblInstrumentsStatus, 
					restLogonControl1.ImgInstrumentsStatus, e)));
			}
			else
			{
				UpdateUi(restLogonControl1.LblInstruments, 
					restLogonControl1.LblInstrumentsStatus, 
					restLogonControl1.ImgInstrumentsStatus, e);
			}
		}

		public void AuthenticationServiceExchangesDownload(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateUi(restLogonControl1.LblExchanges, 
					restLogonControl1.LblExchangesStatus, 
					restLogonControl1.ImgExchangesStatus, e)));
			}
			else
			{
				UpdateUi(restLogonControl1.LblExchanges, 
					restLogonControl1.LblExchangesStatus, 
					restLogonControl1.ImgExchangesStatus, e);
			}
		}

		public void AuthenticationServiceSubAccountsRequested(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateUi(restLogonControl1.LblSubAccounts, 
					restLogonControl1.LblSubAccountsStatus, 
					restLogonControl1.ImgSubAccountsStatus, e)));
			}
			else
			{
				UpdateUi(restLogonControl1.LblSubAccounts, 
					restLogonControl1.LblSubAccountsStatus, 
					restLogonControl1.ImgSubAccountsStatus, e);
			}
		}

		public void AuthenticationServiceUserManagerLogin(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateUi(restLogonControl1.LblUserManager, 
					restLogonControl1.LblUserManagerStatus, 
					restLogonControl1.ImgUserManagerStatus, e)));
			}
			else
			{
				UpdateUi(restLogonControl1.LblUserManager, 
					restLogonControl1.LblUserManagerStatus, 
					restLogonControl1.ImgUserManagerStatus, e);
			}
		}

		public void AuthenticationServiceSecomConnect(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateUi(restLogonControl1.LblSecomConnect, 
					restLogonControl1.LblSecomStatus, 
					restLogonControl1.ImgSecomStatus, e)));
			}
			else
			{
				UpdateUi(restLogonControl1.LblSecomConnect, 
					restLogonControl1.LblSecomStatus, 
					restLogonControl1.ImgSecomStatus, e);
			}
		}

		public void AuthenticationServiceRestLogin(object caller, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateUi(restLogonControl1.LblRestAuthentication, 
					restLogonControl1.LblRestStatus, 
					restLogonControl1.ImgRestStatus, e)));
			}
			else
			{
				UpdateUi(restLogonControl1.LblRestAuthentication, 
					restLogonControl1.LblRestStatus, 
					restLogonControl1.ImgRestStatus, e);
			}
		}

		/// <summary>
		/// The failover stage has its own icon but writes its result to the REST status label, so
		/// it overwrites whatever the REST login stage put there.
		/// </summary>
		public void AuthenticationServiceFailoverWeblogicStatus(object sender, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateStatusUi(restLogonControl1.LblRestStatus, 
					restLogonControl1.ImgFailoverWeblogicStatus, e)));
			}
			else
			{
				UpdateStatusUi(restLogonControl1.LblRestStatus, 
					restLogonControl1.ImgFailoverWeblogicStatus, e);
			}
		}

		public void AuthenticationServiceFailoverWeblogic(object sender, LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker) (() => UpdateUi(restLogonControl1.LblFailoverWeblogic, 
					restLogonControl1.LblRestStatus, 
					restLogonControl1.ImgFailoverWeblogicStatus, e)));
			}
			else
			{
				UpdateUi(restLogonControl1.LblFailoverWeblogic, 
					restLogonControl1.LblRestStatus, 
					restLogonControl1.ImgFailoverWeblogicStatus, e);
			}
		}

		public void RestLogonFormClosing(object sender, FormClosingEventArgs e)
		{
			if (restLogonControl1 != null)
			{
				// Removing a newly created delegate works because delegate equality compares the
				// target and method, not the instance.
				restLogonControl1.Send		-= new RestLogonSendDlg(RestLogonControl1Send);
				restLogonControl1.Cancel	-= new RestLogonCancelDlg(RestLogonControl1Cancel);
				restLogonControl1.Reset     -= new RestLogonResetDlg(RestLogonControl1Reset);
			}
			// Disposes any running service when the form closes, whether the user pressed Cancel
			// or closed the window.
			Reset();
		}

		/// <summary>
		/// Shows the row and sets the icon to processing; the final outcome is left to
		/// UpdateStatusUi.
		/// </summary>
		private void UpdateUi(Label label, 
			Label statuslabel,
			LogonUpdateStatus statusCtrl,
			LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			label.Visible = true;
			statuslabel.Visible = true;
			statusCtrl.SetStatus(LogonUpdateStatus.UpdateStatus.EStatusProcessing, e.Value.Message);
			statusCtrl.Visible = true;
		}
		/// <summary>
		/// Does not change Visible, so it only recolours the label and icon that UpdateUi has
		/// already revealed.
		/// </summary>
		private void UpdateStatusUi(Label label, 
			LogonUpdateStatus statusCtrl,
			LogonStatusEventArgs<LogonStageMsgItem> e)
		{
			restLogonControl1.SetControlStatus(label, e.Value.Status);
			// For example, a result with Status false and a message sets the icon to rejected with
			// that message, and SetControlStatus receives false for the label.
			statusCtrl.SetStatus((e.Value.Status) ? 
				LogonUpdateStatus.UpdateStatus.EStatusAccepted : 
				LogonUpdateStatus.UpdateStatus.EStatusRejected, 
				e.Value.Message);
		}

        private void RestLogonControl1Reset()
		{
			Reset();
		}

		/// <summary>
		/// Close raises FormClosing, which calls Reset again; that second call does nothing because
		/// the service field is already null.
		/// </summary>
		private void RestLogonControl1Cancel()
		{
			Reset();
			Close();
		}

		private void Reset()
		{
			// The null check lets Reset be called more than once; only the first call disposes the
			// service.
			if (_authenticationService != null)
			{
				_authenticationService.Dispose();
				_authenticationService = null;
				_diagnosticsController = null;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestLogon));
            this.restLogonControl1 = new RestLogonControl();
            this.SuspendLayout();
            // 
            // restLogonControl1
            // 
            this.restLogonControl1.BackColor = System.Drawing.Color.Black;
            this.restLogonControl1.Caption = "";
            this.restLogonControl1.ForeColor = System.Drawing.Color.Silver;
            this.restLogonControl1.GradBackground = true;
            this.restLogonControl1.Location = new System.Drawing.Point(5, 1);
            this.restLogonControl1.Name = "restLogonControl1";
            this.restLogonControl1.Size = new System.Drawing.Size(508, 435);
            this.restLogonControl1.TabIndex = 0;
            this.restLogonControl1.Title = "Enter L2 Logon Details";
            // 
            // RestLogon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(516, 438);
            this.Controls.Add(this.restLogonControl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestLogon";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login Test";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RestLogonFormClosing);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
