/*
 * The main window has buttons that open two modal logon dialogs, run two ITest checks and list
 * system information. Each test button builds a new test, puts it in its field, subscribes to its
 * message events and queues Run on a thread-pool thread. Those events fire on the worker thread,
 * so their handlers update the UI through ControlManipulationMethods. Each results panel's Paint
 * handler asks whatever test is then held in its field to draw its Results. A Fix event from the
 * connection test goes back to the UI thread to ask the user before the connection file is
 * changed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using L2.CommonControls;
using Troubleshooter.LogonProcess;

namespace Troubleshooter
{
    /// <summary>
    /// Main window: opens the logon dialogs, runs the connection settings and download tests off the
    /// UI thread and shows the system information.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Both test fields start out holding an instance, so the Paint handlers have something to
        /// draw before any run.
        /// </summary>
        private TestConnectionUrl _connectionTest = new TestConnectionUrl();
        private TestHTTPDownload _downloadTest = new TestHTTPDownload();

        private SubmitButton btnLogon;
        private SubmitButton btnLoginTest;
        private SubmitButton btnConnectionTest;
        private SubmitButton btnDownloadTest;
        private SubmitButton btnSystemInformation;
        private Label lblUser;
        private Label lblConnection;
        private Label lblConnectionMessage;
        private Panel pnlConnectionResults;
        private Label lblDownload;
        private Label lblDownloadMessage;
        private Panel pnlDownloadResults;
        private RichTextWithGradientBackground rtbInformation;
        private IContainer components = null;

        public MainForm()
        {
            InitializeComponent();
        }

        private void BtnLogonClick(object sender, EventArgs e)
        {
            using (Logon logon = new Logon())
            {
                // The user label changes only when the dialog returns OK; any other result keeps
                // the old text.
                if (logon.ShowDialog(this) == DialogResult.OK)
                {
                    lblUser.Text = "Logged on as " + logon.UserName;
                }
            }
        }

        private void BtnLoginTestClick(object sender, EventArgs e)
        {
            using (RestLogon restLogon = new RestLogon())
            {
                restLogon.ShowDialog(this);
            }
        }

        /// <summary>
        /// Each run gets a new test, so it reads the settings and the connection file afresh.
        /// </summary>
        private void BtnConnectionTestClick(object sender, EventArgs e)
        {
            _connectionTest = new TestConnectionUrl();
            // Passed and Failed share one handler, so the message text alone tells the user which
            // outcome happened.
            _connectionTest.Passed += ConnectionTestMessage;
            _connectionTest.Failed += ConnectionTestMessage;
            _connectionTest.Fix += ConnectionTestFix;
            RunTest(_connectionTest, lblConnectionMessage, pnlConnectionResults);
        }

        private void BtnDownloadTestClick(object sender, EventArgs e)
        {
            _downloadTest = new TestHTTPDownload();
            _downloadTest.SpeedKnownEvent += DownloadTestMessage;
            RunTest(_downloadTest, lblDownloadMessage, pnlDownloadResults);
        }

        private void BtnSystemInformationClick(object sender, EventArgs e)
        {
            StringBuilder text = new StringBuilder();
            // Each object adds its WMIClass name as a header, then one block per Hashtable. Each
            // entry is written as four spaces, the key, a colon and the value, for example "
            // Name: C:". A blank line follows each table. Hashtable gives no fixed order, so
            // entries can come out in any order.
            foreach (WindowsInformation information in new WindowsInformation[] { new MemInfo(), new CPUInfo(), new LogicalDiskInfo() })
            {
                text.AppendLine(information.WMIClass);
                foreach (Hashtable table in information.PropertyTables)
                {
                    foreach (DictionaryEntry de in table)
                    {
                        text.AppendFormat("    {0}: {1}", de.Key, de.Value).AppendLine();
                    }
                    text.AppendLine();
                }
            }
            rtbInformation.Text = text.ToString();
        }

        /// <summary>
        /// An exception from Run is shown as the test's message.
        /// </summary>
        private void RunTest(ITest test, Label messageLabel, Control resultsPanel)
        {
            // Both steps run on the UI thread before the work is queued, so the label shows
            // Running... and the panel repaints with the new, not-yet-run test.
            messageLabel.Text = "Running...";
            resultsPanel.Refresh();
            // The click returns at once, and nothing here stops a second click from queuing
            // another run alongside it.
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    test.Run();
                }
                catch (Exception ex)
                {
                    // This runs on the pool thread, so the text goes through the helper. The
                    // results panel is not refreshed on this path.
                    ControlManipulationMethods.SetControlText(messageLabel, ex.Message);
                }
            });
        }

        private void ConnectionTestMessage(string message)
        {
            ControlManipulationMethods.SetControlText(lblConnectionMessage, message);
            ControlManipulationMethods.RefreshControl(pnlConnectionResults);
        }

        /// <summary>
        /// Offers to write the production URL into the connection file.
        /// </summary>
        private void ConnectionTestFix(string message)
        {
            ConnectionTestMessage(message);
            // Fix is raised on the worker thread, so the dialog is posted to the UI thread.
            // BeginInvoke does not wait, so the test thread goes on while the question is open.
            BeginInvoke((MethodInvoker)delegate
            {
                if (MessageBox.Show(this, message + "\nWrite the production URL into the connection file?", "Fix connection URL",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The field is read when the user answers, so if another run has replaced the
                    // test by then, the newer instance writes the URL.
                    _connectionTest.FixConfigurationUrl();
                }
            });
        }

        private void DownloadTestMessage(string message)
        {
            ControlManipulationMethods.SetControlText(lblDownloadMessage, message);
            ControlManipulationMethods.RefreshControl(pnlDownloadResults);
        }

        private void PnlConnectionResultsPaint(object sender, PaintEventArgs e)
        {
            // The form's Font is passed in, so results are drawn in the window's font, not the
            // panel's.
            _connectionTest.RenderResults(e.Graphics, pnlConnectionResults.ClientRectangle, Font);
        }

        private void PnlDownloadResultsPaint(object sender, PaintEventArgs e)
        {
            _downloadTest.RenderResults(e.Graphics, pnlDownloadResults.ClientRectangle, Font);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            btnLogon = new SubmitButton();
            btnLoginTest = new SubmitButton();
            btnConnectionTest = new SubmitButton();
            btnDownloadTest = new SubmitButton();
            btnSystemInformation = new SubmitButton();
            lblUser = new Label();
            lblConnection = new Label();
            lblConnectionMessage = new Label();
            pnlConnectionResults = new Panel();
            lblDownload = new Label();
            lblDownloadMessage = new Label();
            pnlDownloadResults = new Panel();
            rtbInformation = new RichTextWithGradientBackground();
            SuspendLayout();
            // 
            // btnLogon
            // 
            btnLogon.AllowKeyboard = true;
            btnLogon.BackColor = Color.Transparent;
            btnLogon.LabelColor = Color.White;
            btnLogon.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnLogon.LabelText = "Logon";
            btnLogon.Location = new Point(12, 12);
            btnLogon.Name = "btnLogon";
            btnLogon.Normal = (Image)resources.GetObject("btnLogon.Normal");
            btnLogon.Size = new Size(95, 26);
            btnLogon.TabIndex = 0;
            btnLogon.Click += new EventHandler(BtnLogonClick);
            // 
            // btnLoginTest
            // 
            btnLoginTest.AllowKeyboard = true;
            btnLoginTest.BackColor = Color.Transparent;
            btnLoginTest.LabelColor = Color.White;
            btnLoginTest.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnLoginTest.LabelText = "Login Test";
            btnLoginTest.Location = new Point(113, 12);
            btnLoginTest.Name = "btnLoginTest";
            btnLoginTest.Normal = (Image)resources.GetObject("btnLoginTest.Normal");
            btnLoginTest.Size = new Size(95, 26);
            btnLoginTest.TabIndex = 1;
            btnLoginTest.Click += new EventHandler(BtnLoginTestClick);
            // 
            // btnConnectionTest
            // 
            btnConnectionTest.AllowKeyboard = true;
            btnConnectionTest.BackColor = Color.Transparent;
            btnConnectionTest.LabelColor = Color.White;
            btnConnectionTest.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnConnectionTest.LabelText = "Connection Test";
            btnConnectionTest.Location = new Point(214, 12);
            btnConnectionTest.Name = "btnConnectionTest";
            btnConnectionTest.Normal = (Image)resources.GetObject("btnConnectionTest.Normal");
            btnConnectionTest.Size = new Size(105, 26);
            btnConnectionTest.TabIndex = 2;
            btnConnectionTest.Click += new EventHandler(BtnConnectionTestClick);
            // 
            // btnDownloadTest
            // 
            btnDownloadTest.AllowKeyboard = true;
            btnDownloadTest.BackColor = Color.Transparent;
            btnDownloadTest.LabelColor = Color.White;
            btnDownloadTest.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnDownloadTest.LabelText = "Download Test";
            btnDownloadTest.Location = new Point(325, 12);
            btnDownloadTest.Name = "btnDownloadTest";
            btnDownloadTest.Normal = (Image)resources.GetObject("btnDownloadTest.Normal");
            btnDownloadTest.Size = new Size(100, 26);
            btnDownloadTest.TabIndex = 3;
            btnDownloadTest.Click += new EventHandler(BtnDownloadTestClick);
            // 
            // btnSystemInformation
            // 
            btnSystemInformation.AllowKeyboard = true;
            btnSystemInformation.BackColor = Color.Transparent;
            btnSystemInformation.LabelColor = Color.White;
            btnSystemInformation.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnSystemInformation.LabelText = "System Information";
            btnSystemInformation.Location = new Point(431, 12);
            btnSystemInformation.Name = "btnSystemInformation";
            btnSystemInformation.Normal = (Image)resources.GetObject("btnSystemInformation.Normal");
            btnSystemInformation.Size = new Size(119, 26);
            btnSystemInformation.TabIndex = 4;
            btnSystemInformation.Click += new EventHandler(BtnSystemInformationClick);
            // 
            // lblUser
            // 
            lblUser.Location = new Point(12, 48);
            lblUser.Name = "lblUser";
            lblUser.Size = new Size(538, 16);
            lblUser.TabIndex = 5;
            lblUser.Text = "Not logged on";
            // 
            // lblConnection
            // 
            lblConnection.Location = new Point(12, 84);
            lblConnection.Name = "lblConnection";
            lblConnection.Size = new Size(120, 16);
            lblConnection.TabIndex = 6;
            lblConnection.Text = "Connection settings";
            // 
            // lblConnectionMessage
            // 
            lblConnectionMessage.ForeColor = Color.White;
            lblConnectionMessage.Location = new Point(138, 76);
            lblConnectionMessage.Name = "lblConnectionMessage";
            lblConnectionMessage.Size = new Size(270, 32);
            lblConnectionMessage.TabIndex = 7;
            // 
            // pnlConnectionResults
            // 
            pnlConnectionResults.BorderStyle = BorderStyle.FixedSingle;
            pnlConnectionResults.Location = new Point(414, 70);
            pnlConnectionResults.Name = "pnlConnectionResults";
            pnlConnectionResults.Size = new Size(136, 40);
            pnlConnectionResults.TabIndex = 8;
            pnlConnectionResults.Paint += new PaintEventHandler(PnlConnectionResultsPaint);
            // 
            // lblDownload
            // 
            lblDownload.Location = new Point(12, 130);
            lblDownload.Name = "lblDownload";
            lblDownload.Size = new Size(120, 16);
            lblDownload.TabIndex = 9;
            lblDownload.Text = "Download speed";
            // 
            // lblDownloadMessage
            // 
            lblDownloadMessage.ForeColor = Color.White;
            lblDownloadMessage.Location = new Point(138, 122);
            lblDownloadMessage.Name = "lblDownloadMessage";
            lblDownloadMessage.Size = new Size(270, 32);
            lblDownloadMessage.TabIndex = 10;
            // 
            // pnlDownloadResults
            // 
            pnlDownloadResults.BorderStyle = BorderStyle.FixedSingle;
            pnlDownloadResults.Location = new Point(414, 116);
            pnlDownloadResults.Name = "pnlDownloadResults";
            pnlDownloadResults.Size = new Size(136, 40);
            pnlDownloadResults.TabIndex = 11;
            pnlDownloadResults.Paint += new PaintEventHandler(PnlDownloadResultsPaint);
            // 
            // rtbInformation
            // 
            rtbInformation.BackColor = Color.Black;
            rtbInformation.BorderStyle = BorderStyle.None;
            rtbInformation.ForeColor = Color.Silver;
            rtbInformation.Location = new Point(12, 168);
            rtbInformation.Name = "rtbInformation";
            rtbInformation.ReadOnly = true;
            rtbInformation.Size = new Size(538, 280);
            rtbInformation.TabIndex = 12;
            rtbInformation.Text = "";
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            ClientSize = new Size(562, 460);
            Controls.Add(btnLogon);
            Controls.Add(btnLoginTest);
            Controls.Add(btnConnectionTest);
            Controls.Add(btnDownloadTest);
            Controls.Add(btnSystemInformation);
            Controls.Add(lblUser);
            Controls.Add(lblConnection);
            Controls.Add(lblConnectionMessage);
            Controls.Add(pnlConnectionResults);
            Controls.Add(lblDownload);
            Controls.Add(lblDownloadMessage);
            Controls.Add(pnlDownloadResults);
            Controls.Add(rtbInformation);
            DoubleBuffered = true;
            ForeColor = Color.Silver;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Troubleshooter";
            ResumeLayout(false);
        }
        #endregion
    }
}
