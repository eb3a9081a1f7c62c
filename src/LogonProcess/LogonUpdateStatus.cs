/*
 * A small status indicator control that shows one of four states as an icon, a coloured caption
 * and a tooltip carrying a message. Callers on any thread use SetStatus, which moves the call to
 * the UI thread if needed, stores the status and message, then redraws through DisplayStatus. For
 * Accepted and Rejected, DisplayStatus starts a timer when TimerEnabled is set, and its tick calls
 * ClearStatus to return to the blank None state. TimeoutPeriod sets both that timer's interval and
 * how long a rejection balloon stays visible.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Troubleshooter.LogonProcess
{
    public class LogonUpdateStatus : UserControl
    {
        #region Inner classes, structures, enums

        public enum UpdateStatus
        {
            EStatusNone,
            EStatusProcessing,
            EStatusAccepted,
            EStatusRejected
        }

        #endregion

        #region Attributes

        private string _message = "";
        /// <summary>
        /// In milliseconds. It is used both as the auto-clear interval and as the rejection
        /// balloon's display time, so the default 5000 gives 5 seconds for each.
        /// </summary>
        private int _timeoutPeriod = 5000;
        /// <summary>
        /// Off by default, so Accepted and Rejected stay on screen until replaced or cleared unless
        /// a caller turns this on.
        /// </summary>
        private bool _timerEnabled = false;
        private UpdateStatus _currentStatus = UpdateStatus.EStatusNone;

        #endregion

        #region Construction and Finalization

        public LogonUpdateStatus()
        {
            InitializeComponent();
            // The designer code never sets the timer's interval, so it is copied here; later
            // changes go through TimeoutPeriod.
            _timerDisplayPeriod.Interval = _timeoutPeriod;
            ClearStatus();
        }

        #endregion
        #region Methods

        public void SetStatus(UpdateStatus status, string message)
        {
            // Controls must be changed on the thread that created them. BeginInvoke queues the
            // same call there and returns at once, so the display may not have changed yet when
            // SetStatus returns.
            if (InvokeRequired)
            {
                BeginInvoke(new SetStatusDelegate(SetStatus), new object[] { status, message });
            }
            else
            {
                _message = message;
                _currentStatus = status;
                DisplayStatus();
            }
        }

        // Set the label text, and show the correct image
        private void DisplayStatus()
        {
            iconTradeSuccess.Visible = _currentStatus == UpdateStatus.EStatusAccepted;
            iconTradeReject.Visible = _currentStatus == UpdateStatus.EStatusRejected;
            iconTradeProcessing.Visible = _currentStatus == UpdateStatus.EStatusProcessing;
            SetStatusText();
            _toolTipMessage.SetToolTip(this, _message);
        
            // A tooltip is attached per control, so each child also gets the message; otherwise
            // hovering over the icon or label would show nothing.
            foreach(Control component in Controls)
            {
                _toolTipMessage.SetToolTip(component, _message);
            }
            if (_currentStatus == UpdateStatus.EStatusRejected)
            {
                // The balloon is anchored to the label and pops up without hovering, for
                // _timeoutPeriod ms, even when the timer is disabled.
                _toolTipMessage.Show(_message, _lblTradeState, _timeoutPeriod);
            }
            // Only final outcomes clear themselves, each after a full period; Processing stays
            // until replaced or cleared.
            _timerDisplayPeriod.Stop();
            if (_timerEnabled && (_currentStatus == UpdateStatus.EStatusAccepted || 
                                _currentStatus == UpdateStatus.EStatusRejected))
            {
                _timerDisplayPeriod.Start();
            }
        }

        private void SetStatusText()
        {
            string caption;
            Color color = Color.Black;
            bool visible = false;
            // None, or any value not listed, falls to default and leaves the label empty, black
            // and hidden.
            switch (_currentStatus)
            {
                case UpdateStatus.EStatusAccepted:
                    caption = @"Success";
                    color = Color.Green;
                    visible = true;
                    break;
                case UpdateStatus.EStatusProcessing:
                    caption = @"Processing";
                    color = Color.Orange;
                    visible = true;
                    break;
                case UpdateStatus.EStatusRejected:
                    caption = @"Failed";
                    color = Color.Red;
                    visible = true;
                    break;
                default:
                    caption = "";
                    break;
            }
            _lblTradeState.Text = caption;
            _lblTradeState.ForeColor = color;
            _lblTradeState.Visible = visible;
        }

        public void ClearStatus()
        {
            _timerDisplayPeriod.Stop();
            _message = "";
            _currentStatus = UpdateStatus.EStatusNone;
            // With None, DisplayStatus hides all icons and blanks every tooltip, and it does not
            // restart the timer.
            DisplayStatus();
        }

        #endregion

        #region Event handlers

        private void TimerDisplayPeriodTick(object sender, EventArgs e)
        {
            // ClearStatus stops the timer, so it ticks once per final status rather than
            // repeatedly.
            ClearStatus();
        }

        #endregion

        #region Properties

        public int TimeoutPeriod
        {
            get { return _timeoutPeriod; }
            set
            {
                _timeoutPeriod = value;
                // Used for later auto-clears and balloons; for example, 3000 clears an accepted
                // status 3 seconds after it is shown.
                _timerDisplayPeriod.Interval = _timeoutPeriod;
            }
        }

        public bool TimerEnabled
        {
            get { return _timerEnabled; }
            set
            {
                // This only stores the flag. It is read the next time a status is displayed, so
                // setting it does not start or stop a timer already running.
                _timerEnabled = value;
            }
        }

        #endregion

        #region Windows control designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.PictureBox iconTradeReject;
        private System.Windows.Forms.PictureBox iconTradeSuccess;
        private System.Windows.Forms.Label _lblTradeState;
        private System.Windows.Forms.ToolTip _toolTipMessage;
        private System.Windows.Forms.Timer _timerDisplayPeriod;
        private System.Windows.Forms.PictureBox iconTradeProcessing;
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogonUpdateStatus));
			this.iconTradeReject = new System.Windows.Forms.PictureBox();
			this.iconTradeSuccess = new System.Windows.Forms.PictureBox();
			this._lblTradeState = new System.Windows.Forms.Label();
			this._toolTipMessage = new System.Windows.Forms.ToolTip(this.components);
			this._timerDisplayPeriod = new System.Windows.Forms.Timer(this.components);
			this.iconTradeProcessing = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.iconTradeReject)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iconTradeSuccess)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iconTradeProcessing)).BeginInit();
			this.SuspendLayout();
			// 
			// iconTradeReject
			// 
			this.iconTradeReject.BackColor = System.Drawing.Color.Transparent;
			this.iconTradeReject.ErrorImage = ((System.Drawing.Image)(resources.GetObject("iconTradeReject.ErrorImage")));
			this.iconTradeReject.Image = ((System.Drawing.Image)(resources.GetObject("iconTradeReject.Image")));
			this.iconTradeReject.InitialImage = ((System.Drawing.Image)(resources.GetObject("iconTradeReject.InitialImage")));
			this.iconTradeReject.Location = new System.Drawing.Point(3, 1);
			this.iconTradeReject.Margin = new System.Windows.Forms.Padding(1);
			this.iconTradeReject.Name = "iconTradeReject";
			this.iconTradeReject.Size = new System.Drawing.Size(19, 19);
			this.iconTradeReject.TabIndex = 12;
			this.iconTradeReject.TabStop = false;
			this.iconTradeReject.Visible = false;
			// 
			// iconTradeSuccess
			// 
			this.iconTradeSuccess.BackColor = System.Drawing.Color.Transparent;
			this.iconTradeSuccess.ErrorImage = ((System.Drawing.Image)(resources.GetObject("iconTradeSuccess.ErrorImage")));
			this.iconTradeSuccess.Image = ((System.Drawing.Image)(resources.GetObject("iconTradeSuccess.Image")));
			this.iconTradeSuccess.InitialImage = ((System.Drawing.Image)(resources.GetObject("iconTradeSuccess.InitialImage")));
			this.iconTradeSuccess.Location = new System.Drawing.Point(3, 1);
			this.iconTradeSuccess.Margin = new System.Windows.Forms.Padding(1);
			this.iconTradeSuccess.Name = "iconTradeSuccess";
			this.iconTradeSuccess.Size = new System.Drawing.Size(19, 19);
			this.iconTradeSuccess.TabIndex = 13;
			this.iconTradeSuccess.TabStop = false;
			this.iconTradeSuccess.Visible = false;
			// 
			// _lblTradeState
			// 
			this._lblTradeState.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._lblTradeState.Location = new System.Drawing.Point(25, 3);
			this._lblTradeState.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
			this._lblTradeState.Name = "_lblTradeState";
			this._lblTradeState.Size = new System.Drawing.Size(119, 17);
			this._lblTradeState.TabIndex = 14;
			this._lblTradeState.Text = "_lblTradeState";
			this._lblTradeState.Visible = false;
			// 
			// _toolTipMessage
			// 
			this._toolTipMessage.AutoPopDelay = 5000;
			this._toolTipMessage.InitialDelay = 500;
			this._toolTipMessage.IsBalloon = true;
			this._toolTipMessage.ReshowDelay = 100;
			// 
			// _timerDisplayPeriod
			// 
			this._timerDisplayPeriod.Tick += new System.EventHandler(this.TimerDisplayPeriodTick);
			// 
			// iconTradeProcessing
			// 
			this.iconTradeProcessing.BackColor = System.Drawing.Color.Transparent;
			this.iconTradeProcessing.ErrorImage = ((System.Drawing.Image)(resources.GetObject("iconTradeProcessing.ErrorImage")));
			this.iconTradeProcessing.Image = ((System.Drawing.Image)(resources.GetObject("iconTradeProcessing.Image")));
			this.iconTradeProcessing.InitialImage = ((System.Drawing.Image)(resources.GetObject("iconTradeProcessing.InitialImage")));
			this.iconTradeProcessing.Location = new System.Drawing.Point(3, 1);
			this.iconTradeProcessing.Margin = new System.Windows.Forms.Padding(1);
			this.iconTradeProcessing.Name = "iconTradeProcessing";
			this.iconTradeProcessing.Size = new System.Drawing.Size(19, 19);
			this.iconTradeProcessing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.iconTradeProcessing.TabIndex = 15;
			this.iconTradeProcessing.TabStop = false;
			this.iconTradeProcessing.Visible = false;
			// 
			// LogonUpdateStatus
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.iconTradeProcessing);
			this.Controls.Add(this._lblTradeState);
			this.Controls.Add(this.iconTradeSuccess);
			this.Controls.Add(this.iconTradeReject);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "TradeStatus";
			this.Size = new System.Drawing.Size(145, 21);
			((System.ComponentModel.ISupportInitialize)(this.iconTradeReject)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iconTradeSuccess)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iconTradeProcessing)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Its signature matches SetStatus so that BeginInvoke can queue SetStatus with the same
        /// two arguments.
        /// </summary>
        private delegate void SetStatusDelegate(UpdateStatus value, string message);
    }
}
