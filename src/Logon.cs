/*
 * Shows a borderless logon dialog that fades in when it opens, takes a user name and password from
 * an embedded logon control, and fades out before it closes. The control's Okay and Cancel events
 * both start the fade-out timer. When opacity reaches zero, the tick handler applies the stored
 * result and closes the form. Only Okay stores the credentials and switches the result to OK, so
 * callers should read UserName and Password only when the dialog returns OK.
 */
using System;
using System.Windows.Forms;

namespace Troubleshooter
{
    public class Logon : Form
    {
        /// <summary>
        /// Applied as DialogResult when the fade-out ends; it stays Cancel unless the Okay handler
        /// ran.
        /// </summary>
        private System.Windows.Forms.DialogResult m_theResult = DialogResult.Cancel;
        private string m_userName = "";
        private string m_password = "";

        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        /// <summary>
        /// Lets SetTimer post itself back to the UI thread when it is raised from another thread.
        /// </summary>
        private delegate void SetTimerDel();

        private System.Windows.Forms.Timer fadeInTimer;
        private System.Windows.Forms.Timer fadeOutTimer;
        private LogonControl logonControl1 = null;
        private System.ComponentModel.IContainer components = null;

        public Logon()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Stretches the control over the whole form, replacing the designer's offset of (1,2)
            // and its fixed size.
            logonControl1.Width = Width;
            logonControl1.Height = Height;
            logonControl1.Left = 0;
            logonControl1.Top = 0;
        }

        private void logonControl1_Cancel()
        {
            SetTimer();
        }

        /// <summary>
        /// The result is set after SetTimer, but the timer ticks only through the UI message loop,
        /// so OK is stored before the first fade-out tick can read it.
        /// </summary>
        private void logonControl1_Okay(string userName, string password)
        {
            Password = password;
            UserName = userName;
            SetTimer();
            m_theResult = DialogResult.OK;
        }

        private void SetTimer()
        {
            // BeginInvoke queues the call and returns at once, so a background caller does not
            // wait for the timer to start.
            if (InvokeRequired)
            {
                SetTimerDel d = new SetTimerDel(SetTimer);
                BeginInvoke(d);
            }
            else
            {
                fadeOutTimer.Enabled = true;
                fadeOutTimer.Start();
            }
        }

        private void fadeInTimer_Tick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                EventHandler d = new EventHandler(fadeInTimer_Tick);
                BeginInvoke(d, new object[] { sender, e });
            }
            else
            {
                // Opacity starts at 0 and fadeInTimer is enabled at creation, so five 0.2 steps
                // at 25 ms give a fade-in of about 125 ms.
                Opacity += .2;
                this.Refresh();
                if (Opacity == 1)
                    fadeInTimer.Stop();
            }
        }

        private void fadeOutTimer_Tick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                EventHandler d = new EventHandler(fadeOutTimer_Tick);
                BeginInvoke(d, new object[] { sender, e });
            }
            else
            {
                Opacity -= .2;
                this.Refresh();
                if (Opacity == 0)
                {
                    fadeOutTimer.Stop();
                    // DialogResult is assigned before closing so a ShowDialog caller receives OK
                    // or Cancel.
                    DialogResult = m_theResult;
                    ControlManipulationMethods.CloseForm(this);
                }
            }
        }

        private void Logon_Load(object sender, EventArgs e)
        {
            this.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            // Both timers were created with this container, so disposing it also disposes the
            // timers.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fadeInTimer = new System.Windows.Forms.Timer(this.components);
            this.fadeOutTimer = new System.Windows.Forms.Timer(this.components);
            this.logonControl1 = new Troubleshooter.LogonControl();
            this.SuspendLayout();
            // 
            // fadeInTimer
            // 
            this.fadeInTimer.Enabled = true;
            this.fadeInTimer.Interval = 25;
            this.fadeInTimer.Tick += new System.EventHandler(this.fadeInTimer_Tick);
            // 
            // fadeOutTimer
            // 
            this.fadeOutTimer.Interval = 25;
            this.fadeOutTimer.Tick += new System.EventHandler(this.fadeOutTimer_Tick);
            // 
            // logonControl1
            // 
            this.logonControl1.BackColor = System.Drawing.Color.Black;
            this.logonControl1.Caption = "";
            this.logonControl1.ForeColor = System.Drawing.Color.Silver;
            this.logonControl1.GradBackground = true;
            this.logonControl1.Location = new System.Drawing.Point(1, 2);
            this.logonControl1.Name = "logonControl1";
            this.logonControl1.Password = "";
            this.logonControl1.Size = new System.Drawing.Size(363, 124);
            this.logonControl1.TabIndex = 0;
            this.logonControl1.Title = "Enter L2 Logon Details";
            this.logonControl1.UserName = "";
            this.logonControl1.Cancel += new Troubleshooter.LogonCancelDelegate(this.logonControl1_Cancel);
            this.logonControl1.Okay += new Troubleshooter.LogonOkayDelegate(this.logonControl1_Okay);
            // 
            // Logon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(367, 131);
            this.Controls.Add(this.logonControl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Logon";
            this.Opacity = 0;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logon";
            this.Load += new System.EventHandler(this.Logon_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
