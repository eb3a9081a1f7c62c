/*
 * Static helpers that change Windows Forms controls from any thread. Each method checks
 * InvokeRequired on the control it is given. Off the owning thread, it wraps itself in a matching
 * private delegate and posts itself with BeginInvoke, so the call returns at once and the change
 * runs later on the UI thread, where the same method takes the direct branch.
 */
using System;
using System.Windows.Forms;

namespace Troubleshooter
{
    class ControlManipulationMethods
    {
        /// <summary>
        /// Each delegate matches the signature of one public method below, so that method can be
        /// passed to BeginInvoke with its arguments packed in an object array.
        /// </summary>
        delegate void CloseFormDelegate(Form theForm);
        delegate void SetTextDelegate(Control theControl, string theText);
        delegate void SetTextAndCenterDelegate(Control theParent, Control theControl, string theText);
        delegate void SetProgressBarValueDelegate(ProgressBar theControl, int theValue);
        delegate void SetControlVisibleDelegate(Control theControl, bool visible);
        delegate void RefreshControlDelegate(Control theControl);

        public static void CloseForm(Form theForm)
        {
            if (theForm.InvokeRequired)
            {
                CloseFormDelegate closeForm = new CloseFormDelegate(CloseForm);
                // BeginInvoke does not wait, so a caller on a worker thread cannot assume the form
                // is closed when this returns.
                theForm.BeginInvoke(closeForm, new Object[] { theForm });
            }
            else
            {
                theForm.Close();
            }
        }

        public static void SetControlText(Control theControl, string theText)
        {
            if (theControl.InvokeRequired)
            {
                SetTextDelegate setText = new SetTextDelegate(SetControlText);
                theControl.BeginInvoke(setText, new Object[] { theControl, theText });
            }
            else
            {
                theControl.Text = theText;
            }
        }

        public static void SetControlTextAndCenter( Control theParent, Control theControl, string theText)
        {
            // Only theControl is checked for thread affinity, and theParent's size is then read on
            // whichever thread owns theControl.
            if (theControl.InvokeRequired)
            {
                SetTextAndCenterDelegate setTextAndCenter = new SetTextAndCenterDelegate(SetControlTextAndCenter);
                theControl.BeginInvoke(setTextAndCenter, new object[] { theParent, theControl, theText });
            }
            else
            {
                theControl.Text = theText;
                // Centres within the parent's outer size: a parent width of 400 and a control
                // width of 100 give Left 150. Convert.ToInt32 rounds halves to even, so 401 and
                // 100 give 150.5 and then 150.
                theControl.Left = Convert.ToInt32((theParent.Width - theControl.Width) * 0.5);
                theControl.Top = Convert.ToInt32((theParent.Height - theControl.Height) * 0.5);
            }
        }

        public static void SetProgressBarValue(ProgressBar theControl, int theValue)
        {
            if (theControl.InvokeRequired)
            {
                SetProgressBarValueDelegate setProgressValue = new SetProgressBarValueDelegate(SetProgressBarValue);
                theControl.BeginInvoke(setProgressValue, new Object[] { theControl, theValue });
            }
            else
            {
                // ProgressBar.Value throws if theValue is outside Minimum..Maximum, and when this
                // runs through BeginInvoke that exception is raised on the UI thread, not in the
                // caller.
                theControl.Value = theValue;
            }
        }

        public static void SetControlVisible(Control theControl, bool visible)
        {
            if (theControl.InvokeRequired)
            {
                SetControlVisibleDelegate setControlVisible = new SetControlVisibleDelegate(SetControlVisible);
                theControl.BeginInvoke(setControlVisible, new Object[] { theControl, visible});
            }
            else
            {
                theControl.Visible = visible;
            }
        }

        public static void RefreshControl(Control theControl)
        {
            if (theControl.InvokeRequired)
            {
                RefreshControlDelegate refreshControl = new RefreshControlDelegate(RefreshControl);
                theControl.BeginInvoke(refreshControl, new Object[] { theControl });
            }
            else
            {
                theControl.Refresh();
            }
        }
    }
}
