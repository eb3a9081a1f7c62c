/*
 * Collects a user name and password and reports the outcome through events instead of closing
 * anything itself. OK raises Okay only when both boxes hold text; otherwise it shows an error box
 * whose text comes from RestLogonControl and raises nothing. Cancel always raises Cancel, with no
 * checks. The UserName and Password properties read and write the text boxes directly, so a host
 * can prefill them or read them back after Okay.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using L2.CommonControls;
using Troubleshooter.LogonProcess;

namespace Troubleshooter
{
    public delegate void LogonOkayDelegate(string userName, string password);
    public delegate void LogonCancelDelegate();

    /// <summary>
    /// Logon panel: collects a user name and password and raises Okay with them, or Cancel.
    /// </summary>
    public class LogonControl : Section
    {
        public event LogonOkayDelegate Okay;
        public event LogonCancelDelegate Cancel;

        private IContainer components = null;
        private TextBox txtUsername;
        private Label label1;
        private Label label2;
        private TextBox txtPassword;
        private SubmitButton btnOk;
        private SubmitButton btnCancel;

        public LogonControl()
        {
            InitializeComponent();
        }

        public string UserName
        {
            get { return txtUsername.Text; }
            set { txtUsername.Text = value; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        void BtnOkClick(object sender, EventArgs e)
        {
            // Only null or empty text is refused, so a name or password of spaces alone still
            // passes.
            if (!string.IsNullOrEmpty(txtUsername.Text) && !string.IsNullOrEmpty(txtPassword.Text))
            {
                if (Okay != null)
                {
                    Okay(txtUsername.Text, txtPassword.Text);
                }
                // The return skips the error box even when no handler is attached to Okay, so a
                // valid entry never shows the message.
                return;
            }

            MessageBox.Show(RestLogonControl.ERROR_MESSAGE, RestLogonControl.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        void BtnCancelClick(object sender, EventArgs e)
        {
            if (Cancel != null)
            {
                Cancel();
            }
        }

        void LogonControlLoad(object sender, EventArgs e)
        {
            // Focus is set on Load so typing can start in the user name box without a click.
            txtUsername.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogonControl));
            txtUsername = new TextBox();
            label1 = new Label();
            label2 = new Label();
            txtPassword = new TextBox();
            btnOk = new SubmitButton();
            btnCancel = new SubmitButton();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(14, 34);
            label1.Name = "label1";
            label1.Size = new Size(75, 13);
            label1.TabIndex = 99;
            label1.Text = "L2 User Name";
            // 
            // txtUsername
            // 
            txtUsername.Location = new Point(104, 31);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new Size(245, 20);
            txtUsername.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(14, 63);
            label2.Name = "label2";
            label2.Size = new Size(53, 13);
            label2.TabIndex = 99;
            label2.Text = "Password";
            // 
            // txtPassword
            // 
            txtPassword.Location = new Point(104, 60);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(245, 20);
            txtPassword.TabIndex = 1;
            // 
            // btnOk
            // 
            btnOk.AllowKeyboard = true;
            btnOk.BackColor = Color.Transparent;
            btnOk.Depressed = (Image)resources.GetObject("btnOk.Depressed");
            btnOk.Highlit = (Image)resources.GetObject("btnOk.Highlit");
            btnOk.LabelColor = Color.White;
            btnOk.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnOk.LabelText = "OK";
            btnOk.Location = new Point(217, 90);
            btnOk.MinimumSize = new Size(63, 26);
            btnOk.Name = "btnOk";
            btnOk.Normal = (Image)resources.GetObject("btnOk.Normal");
            btnOk.Size = new Size(63, 26);
            btnOk.TabIndex = 2;
            btnOk.Click += new EventHandler(BtnOkClick);
            // 
            // btnCancel
            // 
            btnCancel.AllowKeyboard = true;
            btnCancel.BackColor = Color.Transparent;
            btnCancel.Depressed = (Image)resources.GetObject("btnCancel.Depressed");
            btnCancel.Highlit = (Image)resources.GetObject("btnCancel.Highlit");
            btnCancel.LabelColor = Color.White;
            btnCancel.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancel.LabelText = "Cancel";
            btnCancel.Location = new Point(286, 90);
            btnCancel.MinimumSize = new Size(63, 26);
            btnCancel.Name = "btnCancel";
            btnCancel.Normal = (Image)resources.GetObject("btnCancel.Normal");
            btnCancel.Size = new Size(63, 26);
            btnCancel.TabIndex = 3;
            btnCancel.Click += new EventHandler(BtnCancelClick);
            // 
            // LogonControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(txtPassword);
            Controls.Add(label2);
            Controls.Add(txtUsername);
            Controls.Add(label1);
            Name = "LogonControl";
            Size = new Size(363, 124);
            Load += new EventHandler(LogonControlLoad);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
