/*
 * Shows a logon section that collects an L2 username and password and hands them to subscribers
 * through the Send event, together with a chosen connection setting and an authentication name.
 * Users flagged as administrators in the current user's registry also get two drop-downs for
 * picking the L2 instance and authentication environment; everyone else gets the production
 * defaults. After Send fires, the Send button stays disabled until Reset runs. The step labels and
 * LogonUpdateStatus controls are exposed as properties so outside code can reveal and update each
 * logon step as it progresses. Reset hides them all again and clears the credentials.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Troubleshooter.Properties;
using L2.CommonControls;

namespace Troubleshooter.LogonProcess
{
    public delegate void RestLogonCancelDlg();
    /// <summary>
    /// l2System carries a connection setting value, not a display name, while authentication
    /// carries the environment name shown in the drop-down.
    /// </summary>
    public delegate void RestLogonSendDlg(string username, string password, string l2System, string authentication);
    public delegate void RestLogonResetDlg();

    public class RestLogonControl : Section
    {
        internal const string ERROR_MESSAGE = "Please enter a Username and Password";
        internal const string ERROR_CAPTION = "Logon details missing";
        private const string TEXT_INPROGRESS = "In Progress";

        /// <summary>
        /// Cancel, Send and Reset are raised only from the button handlers below, and only when at
        /// least one subscriber is attached.
        /// </summary>
        public event RestLogonCancelDlg Cancel;
        public event RestLogonSendDlg Send;
        public event RestLogonResetDlg Reset;

        /// <summary>
        /// Holds the four environment names offered in the authentication drop-down; it is filled
        /// in LoadRegistrySettings.
        /// </summary>
        private List<string> _mListAuthentication;
        /// <summary>
        /// Maps display names to connection settings; "Default" and "Production" both resolve to
        /// ConnectionProd.
        /// </summary>
        private Dictionary<string, string> _mDicL2System;

        private IContainer components = null;
        private TextBox txtUsername;
        private Label label1;
        private Label label2;
        private TextBox txtPassword;
        private SubmitButton btnSend;
        private SubmitButton btnCancel;
        private Panel AdminPanel;
        private Label L2Instance_Label;
        private ComboBox L2InstanceSelection;
        private Label Authentication_Label;
        private ComboBox URLSelection;
        private Panel panel1;
        private Label lblUserManager;
        private Label lblSecomConnect;
        private Label lblRestAuthentication;
        private Label lblInstruments;
        private Label lblExchanges;
        private Label lblSubAccounts;
        private Label lblInstrumentsStatus;
        private Label lblExchangesStatus;
        private Label lblSubAccountsStatus;
        private Label lblUserManagerStatus;
        private Label lblSECOMStatus;
        private Label lblRESTStatus;
        private SubmitButton btnReset;
        private LogonUpdateStatus imgUserManagerStatus;
        private LogonUpdateStatus imgSECOMStatus;
        private LogonUpdateStatus imgRESTStatus;
        private LogonUpdateStatus imgInstrumentsStatus;
        private LogonUpdateStatus imgExchangesStatus;
        private LogonUpdateStatus imgSubAccountsStatus;
        private Label lblFailoverWeblogic;
        private LogonUpdateStatus imgFailoverWeblogicStatus;

        public RestLogonControl()
        {
            InitializeComponent();
            Title = "Enter L2 Logon Details";
            
            // Must follow InitializeComponent, because it shows or hides AdminPanel and binds the
            // two drop-downs that the designer code creates.
            LoadRegistrySettings();
        }

        void BtnSendClick(object sender, EventArgs e)
        {
            // Both fields must be non-empty; whitespace-only text still passes this check.
            if (!string.IsNullOrEmpty(txtUsername.Text) && !string.IsNullOrEmpty(txtPassword.Text))
            {
                // When the admin panel was never bound, SelectedValue is null, so
                // non-administrators always get ConnectionProd.
                string l2System = L2InstanceSelection.SelectedValue != null ? L2InstanceSelection.SelectedValue.ToString() : Settings.Default.ConnectionProd;
                // An unbound drop-down has empty Text, which falls back to "Production".
                string authentication = !string.IsNullOrEmpty(URLSelection.Text) ? URLSelection.Text : "Production";
                                
                if (Send != null)
                {
                    Send(txtUsername.Text, txtPassword.Text, l2System, authentication);
                }

                // The button is disabled even when no handler is attached to Send; only
                // BtnResetClick enables it again, which blocks a second send while one attempt is
                // running.
                btnSend.Enabled = false;
                return;
            }

            MessageBox.Show(ERROR_MESSAGE, ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        void BtnCancelClick(object sender, EventArgs e)
        {
            if (Cancel != null)
            {
                Cancel();
            }
        }

        void BtnResetClick(object sender, EventArgs e)
        {
            // Clears the status rows before raising Reset, so subscribers see the control already
            // back in its blank state.
            ResetStatusControls();

            if (Reset != null)
            {
                Reset();
            }
            btnSend.Enabled = true;
        }

        void LogonControlLoad(object sender, EventArgs e)
        {
            // Focus is set on Load rather than in the constructor because the control has no
            // window to focus until then.
            txtUsername.Focus();
        }

        private void LoadRegistrySettings()
        {
            _mListAuthentication = new List<string>(4);
            _mListAuthentication.Add("Production");
            _mListAuthentication.Add("Pre-Production");
            _mListAuthentication.Add("Test");
            _mListAuthentication.Add("Demo");

            _mDicL2System = new Dictionary<string, string>();
            _mDicL2System.Add("Default", Settings.Default.ConnectionProd);
            _mDicL2System.Add("Production", Settings.Default.ConnectionProd);
            _mDicL2System.Add("Pre-Production", Settings.Default.ConnectionPreProd);
            _mDicL2System.Add("Test", Settings.Default.ConnectionTest);
            _mDicL2System.Add("Demo", Settings.Default.ConnectionDemo);

            // The key is disposed when the method returns, including on the early-return paths.
            using var key = Registry.CurrentUser.OpenSubKey(@"IG");
            if (key == null)
            {
                AdminPanel.Hide();
                return;
            }
                        
            // A missing "Administrator" value yields "" through the default argument, which is not
            // "Y" and so ends at the Hide call below.
            var keyValueAdministrator = key.GetValue("Administrator", "");
            if (keyValueAdministrator == null)
            {
                AdminPanel.Hide();
                return;
            }

            // The match is exact and case-sensitive: "Y" shows the panel, while "y" or "Yes" hide
            // it.
            if(keyValueAdministrator.ToString() == "Y")
            {
                AdminPanel.Show();

                // Each drop-down gets its own BindingSource, because two combo boxes sharing one
                // source would share the current position and always change selection together.
                BindingSource bsHost = new BindingSource();
                bsHost.DataSource = _mListAuthentication;
                URLSelection.DataSource = bsHost;
                URLSelection.DisplayMember = "Key";

                bsHost = new BindingSource();
                bsHost.DataSource = _mDicL2System;
                L2InstanceSelection.DataSource = bsHost;
                L2InstanceSelection.DisplayMember = "Key";
                // Makes SelectedValue return the connection setting rather than the display key,
                // which BtnSendClick passes on as l2System.
                L2InstanceSelection.ValueMember = "Value";
                                
                return;
            }

            AdminPanel.Hide();
        }

        /// <summary>
        /// Only hides the label when status is true; passing false leaves the label's visibility
        /// unchanged.
        /// </summary>
        public void SetControlStatus(Label label, bool status)
        {
            if (status)
            {
                label.Visible = false;
            }
        }
        
        /// <summary>
        /// These getters let the code handling Send show each step's label and status text as that
        /// step starts or finishes.
        /// </summary>
        public Label LblRestAuthentication
        {
            get { return lblRestAuthentication; }
        }

        public Label LblSecomConnect
        {
            get { return lblSecomConnect; }
        }

        public Label LblUserManager
        {
            get { return lblUserManager; }
        }

        public Label LblInstruments
        {
            get { return lblInstruments; }
        }

        public Label LblExchanges
        {
            get { return lblExchanges; }
        }

        public Label LblSubAccounts
        {
            get { return lblSubAccounts; }
        }

        public Label LblRestStatus
        {
            get { return lblRESTStatus; }
        }

        public Label LblSecomStatus
        {
            get { return lblSECOMStatus; }
        }

        public Label LblUserManagerStatus
        {
            get { return lblUserManagerStatus; }
        }

        public Label LblSubAccountsStatus
        {
            get { return lblSubAccountsStatus; }
        }

        public Label LblExchangesStatus
        {
            get { return lblExchangesStatus; }
        }

        public Label LblInstrumentsStatus
        {
            get { return lblInstrumentsStatus; }
        }

        //--------------------------------------
        // Status Images
        //--------------------------------------

        /// <summary>
        /// Returns the status control for User Manager
        /// </summary>
        public LogonUpdateStatus ImgUserManagerStatus
        {
            get { return imgUserManagerStatus; }
        }

        /// <summary>
        /// Returns the status control for SECOM
        /// </summary>
        public LogonUpdateStatus ImgSecomStatus
        {
            get { return imgSECOMStatus; }
        }

        /// <summary>
        /// Returns the status control for REST
        /// </summary>
        public LogonUpdateStatus ImgRestStatus
        {
            get { return imgRESTStatus; }
        }

        /// <summary>
        /// Returns the status control for SubAccounts
        /// </summary>
        public LogonUpdateStatus ImgSubAccountsStatus
        {
            get { return imgSubAccountsStatus; }
        }

        /// <summary>
        /// Returns the status control for Exchanges
        /// </summary>
        public LogonUpdateStatus ImgExchangesStatus
        {
            get { return imgExchangesStatus; }
        }

        /// <summary>
        /// Returns the status control for Instruments
        /// </summary>
        public LogonUpdateStatus ImgInstrumentsStatus
        {
            get { return imgInstrumentsStatus; }
        }

        /// <summary>
        /// Like the other status getters, but the failover row has no separate status text label,
        /// only this control and LblFailoverWeblogic.
        /// </summary>
        public LogonUpdateStatus ImgFailoverWeblogicStatus
        {
            get { return imgFailoverWeblogicStatus; }
        }

        public Label LblFailoverWeblogic
        {
            get { return lblFailoverWeblogic; }
        }

        /// <summary>
        /// Returns every step row to its hidden starting state so the next logon attempt starts
        /// from a blank panel.
        /// </summary>
        private void ResetStatusControls()
        {
            txtUsername.ResetText();
            txtPassword.ResetText();
            // REST
            ResetControl(lblRestAuthentication, lblRESTStatus, imgRESTStatus);
            // SECOM
            ResetControl(lblSecomConnect, lblSECOMStatus, imgSECOMStatus);
            // USER MANAGER
            ResetControl(lblUserManager, lblUserManagerStatus, imgUserManagerStatus);
            // SUBACCOUNTS
            ResetControl(lblSubAccounts, lblSubAccountsStatus, imgSubAccountsStatus);
            // EXCHANGES
            ResetControl(lblExchanges, lblExchangesStatus, imgExchangesStatus);
            // INSTRUMENTS
            ResetControl(lblInstruments, lblInstrumentsStatus, imgInstrumentsStatus);
            // INSTRUMENTS FAILOVER
            ResetControl(lblFailoverWeblogic, null, imgFailoverWeblogicStatus);
        }

        /// <summary>
        /// Each argument may be null and is then ignored; statusCtrl also gets back the "In
        /// Progress" text and white colour set in the designer code.
        /// </summary>
        private void ResetControl(Control ctrl, Control statusCtrl, Control imgStatus)
        {   
            if (ctrl != null)
            { 
                ctrl.Visible = false;               
            }

            if (statusCtrl != null)
            {
                statusCtrl.Visible = false;
                // Restores the text so an old result from an earlier attempt is not shown when the
                // label becomes visible again.
                statusCtrl.Text = TEXT_INPROGRESS;
                statusCtrl.ForeColor = Color.White;
            }

            if (imgStatus != null)
            {
                imgStatus.Visible = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out all child controls. Every step label and status control, and
        /// AdminPanel, start hidden. The Send, Cancel and Reset clicks are wired to their handlers
        /// here, and Load is wired to LogonControlLoad.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RestLogonControl));
            txtUsername = new TextBox();
            label1 = new Label();
            label2 = new Label();
            txtPassword = new TextBox();
            btnSend = new SubmitButton();
            btnCancel = new SubmitButton();
            AdminPanel = new Panel();
            L2Instance_Label = new Label();
            L2InstanceSelection = new ComboBox();
            Authentication_Label = new Label();
            URLSelection = new ComboBox();
            panel1 = new Panel();
            imgFailoverWeblogicStatus = new LogonUpdateStatus();
            lblFailoverWeblogic = new Label();
            imgInstrumentsStatus = new LogonUpdateStatus();
            imgExchangesStatus = new LogonUpdateStatus();
            imgSubAccountsStatus = new LogonUpdateStatus();
            imgUserManagerStatus = new LogonUpdateStatus();
            imgSECOMStatus = new LogonUpdateStatus();
            imgRESTStatus = new LogonUpdateStatus();
            lblInstrumentsStatus = new Label();
            lblExchangesStatus = new Label();
            lblSubAccountsStatus = new Label();
            lblUserManagerStatus = new Label();
            lblSECOMStatus = new Label();
            lblRESTStatus = new Label();
            lblInstruments = new Label();
            lblExchanges = new Label();
            lblSubAccounts = new Label();
            lblUserManager = new Label();
            lblSecomConnect = new Label();
            lblRestAuthentication = new Label();
            btnReset = new SubmitButton();
            AdminPanel.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // txtUsername
            // 
            txtUsername.Location = new Point(81, 41);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new Size(332, 20);
            txtUsername.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.ForeColor = Color.White;
            label1.Location = new Point(210, 25);
            label1.Name = "label1";
            label1.Size = new Size(75, 13);
            label1.TabIndex = 99;
            label1.Text = "L2 User Name";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = Color.Transparent;
            label2.ForeColor = Color.White;
            label2.Location = new Point(217, 64);
            label2.Name = "label2";
            label2.Size = new Size(53, 13);
            label2.TabIndex = 99;
            label2.Text = "Password";
            // 
            // txtPassword
            // 
            txtPassword.Location = new Point(81, 80);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(332, 20);
            txtPassword.TabIndex = 1;
            // 
            // btnSend
            // 
            btnSend.AllowKeyboard = true;
            btnSend.BackColor = Color.Transparent;
            btnSend.ButtonStyle = default(SubmitButton.EButtonStyle);
            btnSend.Depressed = (Image)resources.GetObject("btnSend.Depressed");
            btnSend.DialogResult = DialogResult.None;
            btnSend.Disabled = null;
            btnSend.DrawDropDownArrow = false;
            btnSend.DrawFocusRectangle = false;
            btnSend.Highlit = (Image)resources.GetObject("btnSend.Highlit");
            btnSend.Icon = null;
            btnSend.LabelColor = Color.White;
            btnSend.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnSend.LabelText = "Send";
            btnSend.Location = new Point(291, 155);
            btnSend.MinimumSize = new Size(63, 26);
            btnSend.Name = "btnSend";
            btnSend.Normal = (Image)resources.GetObject("btnSend.Normal");
            btnSend.Size = new Size(63, 26);
            btnSend.TabIndex = 4;
            btnSend.Click += new EventHandler(BtnSendClick);
            // 
            // btnCancel
            // 
            btnCancel.AllowKeyboard = true;
            btnCancel.BackColor = Color.Transparent;
            btnCancel.ButtonStyle = default(SubmitButton.EButtonStyle);
            btnCancel.Depressed = (Image)resources.GetObject("btnCancel.Depressed");
            btnCancel.DialogResult = DialogResult.None;
            btnCancel.Disabled = null;
            btnCancel.DrawDropDownArrow = false;
            btnCancel.DrawFocusRectangle = false;
            btnCancel.Highlit = (Image)resources.GetObject("btnCancel.Highlit");
            btnCancel.Icon = null;
            btnCancel.LabelColor = Color.White;
            btnCancel.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancel.LabelText = "Cancel";
            btnCancel.Location = new Point(350, 155);
            btnCancel.MinimumSize = new Size(63, 26);
            btnCancel.Name = "btnCancel";
            btnCancel.Normal = (Image)resources.GetObject("btnCancel.Normal");
            btnCancel.Size = new Size(63, 26);
            btnCancel.TabIndex = 5;
            btnCancel.Click += new EventHandler(BtnCancelClick);
            // 
            // AdminPanel
            // 
            AdminPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AdminPanel.BackColor = Color.Transparent;
            AdminPanel.Controls.Add(L2Instance_Label);
            AdminPanel.Controls.Add(L2InstanceSelection);
            AdminPanel.Controls.Add(Authentication_Label);
            AdminPanel.Controls.Add(URLSelection);
            AdminPanel.Location = new Point(70, 106);
            AdminPanel.Name = "AdminPanel";
            AdminPanel.Size = new Size(352, 43);
            AdminPanel.TabIndex = 100;
            AdminPanel.Visible = false;
            // 
            // L2Instance_Label
            // 
            L2Instance_Label.BackColor = Color.Transparent;
            L2Instance_Label.ImageAlign = ContentAlignment.TopLeft;
            L2Instance_Label.Location = new Point(11, 2);
            L2Instance_Label.Name = "L2Instance_Label";
            L2Instance_Label.Size = new Size(154, 14);
            L2Instance_Label.TabIndex = 0;
            L2Instance_Label.Text = "L2 Instance";
            L2Instance_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // L2InstanceSelection
            // 
            L2InstanceSelection.DropDownStyle = ComboBoxStyle.DropDownList;
            L2InstanceSelection.FormattingEnabled = true;
            L2InstanceSelection.Location = new Point(11, 18);
            L2InstanceSelection.Name = "L2InstanceSelection";
            L2InstanceSelection.Size = new Size(154, 21);
            L2InstanceSelection.TabIndex = 2;
            // 
            // Authentication_Label
            // 
            Authentication_Label.BackColor = Color.Transparent;
            Authentication_Label.ImageAlign = ContentAlignment.TopLeft;
            Authentication_Label.Location = new Point(188, 2);
            Authentication_Label.Name = "Authentication_Label";
            Authentication_Label.Size = new Size(154, 14);
            Authentication_Label.TabIndex = 2;
            Authentication_Label.Text = "Authentication";
            Authentication_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // URLSelection
            // 
            URLSelection.DropDownStyle = ComboBoxStyle.DropDownList;
            URLSelection.FormattingEnabled = true;
            URLSelection.Location = new Point(188, 18);
            URLSelection.Name = "URLSelection";
            URLSelection.Size = new Size(154, 21);
            URLSelection.TabIndex = 3;
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(imgFailoverWeblogicStatus);
            panel1.Controls.Add(lblFailoverWeblogic);
            panel1.Controls.Add(imgInstrumentsStatus);
            panel1.Controls.Add(imgExchangesStatus);
            panel1.Controls.Add(imgSubAccountsStatus);
            panel1.Controls.Add(imgUserManagerStatus);
            panel1.Controls.Add(imgSECOMStatus);
            panel1.Controls.Add(imgRESTStatus);
            panel1.Controls.Add(lblInstrumentsStatus);
            panel1.Controls.Add(lblExchangesStatus);
            panel1.Controls.Add(lblSubAccountsStatus);
            panel1.Controls.Add(lblUserManagerStatus);
            panel1.Controls.Add(lblSECOMStatus);
            panel1.Controls.Add(lblRESTStatus);
            panel1.Controls.Add(lblInstruments);
            panel1.Controls.Add(lblExchanges);
            panel1.Controls.Add(lblSubAccounts);
            panel1.Controls.Add(lblUserManager);
            panel1.Controls.Add(lblSecomConnect);
            panel1.Controls.Add(lblRestAuthentication);
            panel1.Location = new Point(15, 187);
            panel1.Name = "panel1";
            panel1.Size = new Size(476, 171);
            panel1.TabIndex = 101;
            // 
            // imgFailoverWeblogicStatus
            // 
            imgFailoverWeblogicStatus.BackColor = Color.Transparent;
            imgFailoverWeblogicStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            imgFailoverWeblogicStatus.Location = new Point(288, 32);
            imgFailoverWeblogicStatus.Name = "imgFailoverWeblogicStatus";
            imgFailoverWeblogicStatus.Size = new Size(145, 21);
            imgFailoverWeblogicStatus.TabIndex = 19;
            imgFailoverWeblogicStatus.TimeoutPeriod = 5000;
            imgFailoverWeblogicStatus.TimerEnabled = false;
            imgFailoverWeblogicStatus.Visible = false;
            // 
            // lblFailoverWeblogic
            // 
            lblFailoverWeblogic.AutoSize = true;
            lblFailoverWeblogic.ForeColor = Color.Orange;
            lblFailoverWeblogic.Location = new Point(93, 32);
            lblFailoverWeblogic.Name = "lblFailoverWeblogic";
            lblFailoverWeblogic.Size = new Size(176, 13);
            lblFailoverWeblogic.TabIndex = 18;
            lblFailoverWeblogic.Text = "-Failing over to Web Service Login  ";
            lblFailoverWeblogic.Visible = false;
            // 
            // imgInstrumentsStatus
            // 
            imgInstrumentsStatus.BackColor = Color.Transparent;
            imgInstrumentsStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            imgInstrumentsStatus.Location = new Point(288, 151);
            imgInstrumentsStatus.Name = "imgInstrumentsStatus";
            imgInstrumentsStatus.Size = new Size(145, 21);
            imgInstrumentsStatus.TabIndex = 17;
            imgInstrumentsStatus.TimeoutPeriod = 5000;
            imgInstrumentsStatus.TimerEnabled = false;
            imgInstrumentsStatus.Visible = false;
            // 
            // imgExchangesStatus
            // 
            imgExchangesStatus.BackColor = Color.Transparent;
            imgExchangesStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            imgExchangesStatus.Location = new Point(288, 127);
            imgExchangesStatus.Name = "imgExchangesStatus";
            imgExchangesStatus.Size = new Size(145, 21);
            imgExchangesStatus.TabIndex = 16;
            imgExchangesStatus.TimeoutPeriod = 5000;
            imgExchangesStatus.TimerEnabled = false;
            imgExchangesStatus.Visible = false;
            // 
            // imgSubAccountsStatus
            // 
            imgSubAccountsStatus.BackColor = Color.Transparent;
            imgSubAccountsStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            imgSubAccountsStatus.Location = new Point(288, 105);
            imgSubAccountsStatus.Name = "imgSubAccountsStatus";
            imgSubAccountsStatus.Size = new Size(145, 21);
            imgSubAccountsStatus.TabIndex = 15;
            imgSubAccountsStatus.TimeoutPeriod = 5000;
            imgSubAccountsStatus.TimerEnabled = false;
            imgSubAccountsStatus.Visible = false;
            // 
            // imgUserManagerStatus
            // 
            imgUserManagerStatus.BackColor = Color.Transparent;
            imgUserManagerStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            imgUserManagerStatus.Location = new Point(288, 82);
            imgUserManagerStatus.Name = "imgUserManagerStatus";
            imgUserManagerStatus.Size = new Size(145, 21);
            imgUserManagerStatus.TabIndex = 14;
            imgUserManagerStatus.TimeoutPeriod = 5000;
            imgUserManagerStatus.TimerEnabled = false;
            imgUserManagerStatus.Visible = false;
            // 
            // imgSECOMStatus
            // 
            imgSECOMStatus.BackColor = Color.Transparent;
            imgSECOMStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            imgSECOMStatus.Location = new Point(288, 60);
            imgSECOMStatus.Name = "imgSECOMStatus";
            imgSECOMStatus.Size = new Size(145, 21);
            imgSECOMStatus.TabIndex = 13;
            imgSECOMStatus.TimeoutPeriod = 5000;
            imgSECOMStatus.TimerEnabled = false;
            imgSECOMStatus.Visible = false;
            // 
            // imgRESTStatus
            // 
            imgRESTStatus.BackColor = Color.Transparent;
            imgRESTStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            imgRESTStatus.Location = new Point(288, 10);
            imgRESTStatus.Name = "imgRESTStatus";
            imgRESTStatus.Size = new Size(145, 21);
            imgRESTStatus.TabIndex = 12;
            imgRESTStatus.TimeoutPeriod = 5000;
            imgRESTStatus.TimerEnabled = false;
            imgRESTStatus.Visible = false;
            // 
            // lblInstrumentsStatus
            // 
            lblInstrumentsStatus.AutoSize = true;
            lblInstrumentsStatus.ForeColor = Color.White;
            lblInstrumentsStatus.Location = new Point(193, 153);
            lblInstrumentsStatus.Name = "lblInstrumentsStatus";
            lblInstrumentsStatus.Size = new Size(60, 13);
            lblInstrumentsStatus.TabIndex = 11;
            lblInstrumentsStatus.Text = TEXT_INPROGRESS;
            lblInstrumentsStatus.Visible = false;
            // 
            // lblExchangesStatus
            // 
            lblExchangesStatus.AutoSize = true;
            lblExchangesStatus.ForeColor = Color.White;
            lblExchangesStatus.Location = new Point(193, 129);
            lblExchangesStatus.Name = "lblExchangesStatus";
            lblExchangesStatus.Size = new Size(60, 13);
            lblExchangesStatus.TabIndex = 10;
            lblExchangesStatus.Text = TEXT_INPROGRESS;
            lblExchangesStatus.Visible = false;
            // 
            // lblSubAccountsStatus
            // 
            lblSubAccountsStatus.AutoSize = true;
            lblSubAccountsStatus.ForeColor = Color.White;
            lblSubAccountsStatus.Location = new Point(193, 107);
            lblSubAccountsStatus.Name = "lblSubAccountsStatus";
            lblSubAccountsStatus.Size = new Size(60, 13);
            lblSubAccountsStatus.TabIndex = 9;
            lblSubAccountsStatus.Text = TEXT_INPROGRESS;
            lblSubAccountsStatus.Visible = false;
            // 
            // lblUserManagerStatus
            // 
            lblUserManagerStatus.AutoSize = true;
            lblUserManagerStatus.ForeColor = Color.White;
            lblUserManagerStatus.Location = new Point(193, 84);
            lblUserManagerStatus.Name = "lblUserManagerStatus";
            lblUserManagerStatus.Size = new Size(60, 13);
            lblUserManagerStatus.TabIndex = 8;
            lblUserManagerStatus.Text = TEXT_INPROGRESS;
            lblUserManagerStatus.Visible = false;
            // 
            // lblSECOMStatus
            // 
            lblSECOMStatus.AutoSize = true;
            lblSECOMStatus.ForeColor = Color.White;
            lblSECOMStatus.Location = new Point(193, 60);
            lblSECOMStatus.Name = "lblSECOMStatus";
            lblSECOMStatus.Size = new Size(60, 13);
            lblSECOMStatus.TabIndex = 7;
            lblSECOMStatus.Text = TEXT_INPROGRESS;
            lblSECOMStatus.Visible = false;
            // 
            // lblRESTStatus
            // 
            lblRESTStatus.AutoSize = true;
            lblRESTStatus.ForeColor = Color.White;
            lblRESTStatus.Location = new Point(193, 14);
            lblRESTStatus.Name = "lblRESTStatus";
            lblRESTStatus.Size = new Size(60, 13);
            lblRESTStatus.TabIndex = 6;
            lblRESTStatus.Text = TEXT_INPROGRESS;
            lblRESTStatus.Visible = false;
            // 
            // lblInstruments
            // 
            lblInstruments.AutoSize = true;
            lblInstruments.ForeColor = Color.LightSteelBlue;
            lblInstruments.Location = new Point(14, 153);
            lblInstruments.Name = "lblInstruments";
            lblInstruments.Size = new Size(112, 13);
            lblInstruments.TabIndex = 5;
            lblInstruments.Text = "Instruments Download";
            lblInstruments.Visible = false;
            // 
            // lblExchanges
            // 
            lblExchanges.AutoSize = true;
            lblExchanges.ForeColor = Color.LightSteelBlue;
            lblExchanges.Location = new Point(14, 129);
            lblExchanges.Name = "lblExchanges";
            lblExchanges.Size = new Size(111, 13);
            lblExchanges.TabIndex = 4;
            lblExchanges.Text = "Exchanges Download";
            lblExchanges.Visible = false;
            // 
            // lblSubAccounts
            // 
            lblSubAccounts.AutoSize = true;
            lblSubAccounts.ForeColor = Color.LightSteelBlue;
            lblSubAccounts.Location = new Point(14, 107);
            lblSubAccounts.Name = "lblSubAccounts";
            lblSubAccounts.Size = new Size(128, 13);
            lblSubAccounts.TabIndex = 3;
            lblSubAccounts.Text = "Requesting SubAccounts";
            lblSubAccounts.Visible = false;
            // 
            // lblUserManager
            // 
            lblUserManager.AutoSize = true;
            lblUserManager.ForeColor = Color.LightSteelBlue;
            lblUserManager.Location = new Point(14, 84);
            lblUserManager.Name = "lblUserManager";
            lblUserManager.Size = new Size(103, 13);
            lblUserManager.TabIndex = 2;
            lblUserManager.Text = "User Manager Login";
            lblUserManager.Visible = false;
            // 
            // lblSecomConnect
            // 
            lblSecomConnect.AutoSize = true;
            lblSecomConnect.ForeColor = Color.LightSteelBlue;
            lblSecomConnect.Location = new Point(14, 60);
            lblSecomConnect.Name = "lblSecomConnect";
            lblSecomConnect.Size = new Size(88, 13);
            lblSecomConnect.TabIndex = 1;
            lblSecomConnect.Text = "SECOM Connect";
            lblSecomConnect.Visible = false;
            // 
            // lblRestAuthentication
            // 
            lblRestAuthentication.AutoSize = true;
            lblRestAuthentication.ForeColor = Color.LightSteelBlue;
            lblRestAuthentication.Location = new Point(14, 14);
            lblRestAuthentication.Name = "lblRestAuthentication";
            lblRestAuthentication.Size = new Size(65, 13);
            lblRestAuthentication.TabIndex = 0;
            lblRestAuthentication.Text = "REST Login";
            lblRestAuthentication.Visible = false;
            // 
            // btnReset
            // 
            btnReset.AllowKeyboard = true;
            btnReset.BackColor = Color.Transparent;
            btnReset.ButtonStyle = default(SubmitButton.EButtonStyle);
            btnReset.Depressed = (Image)resources.GetObject("btnReset.Depressed");
            btnReset.DialogResult = DialogResult.None;
            btnReset.Disabled = null;
            btnReset.DrawDropDownArrow = false;
            btnReset.DrawFocusRectangle = false;
            btnReset.Highlit = (Image)resources.GetObject("btnReset.Highlit");
            btnReset.Icon = null;
            btnReset.LabelColor = Color.White;
            btnReset.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnReset.LabelText = "Reset";
            btnReset.Location = new Point(84, 155);
            btnReset.MinimumSize = new Size(63, 26);
            btnReset.Name = "btnReset";
            btnReset.Normal = (Image)resources.GetObject("btnReset.Normal");
            btnReset.Size = new Size(63, 26);
            btnReset.TabIndex = 102;
            btnReset.Click += new EventHandler(BtnResetClick);
            // 
            // RestLogonControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(btnReset);
            Controls.Add(panel1);
            Controls.Add(AdminPanel);
            Controls.Add(btnSend);
            Controls.Add(btnCancel);
            Controls.Add(label2);
            Controls.Add(txtPassword);
            Controls.Add(label1);
            Controls.Add(txtUsername);
            Name = "RestLogonControl";
            Size = new Size(509, 389);
            Load += new EventHandler(LogonControlLoad);
            Controls.SetChildIndex(txtUsername, 0);
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(txtPassword, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(btnCancel, 0);
            Controls.SetChildIndex(btnSend, 0);
            Controls.SetChildIndex(AdminPanel, 0);
            Controls.SetChildIndex(panel1, 0);
            Controls.SetChildIndex(btnReset, 0);
            AdminPanel.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
