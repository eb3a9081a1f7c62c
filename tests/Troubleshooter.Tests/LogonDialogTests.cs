/*
 * Shows the Logon dialog modally and uses two WinForms timers that tick inside its message loop.
 * One waits for the fade-in to reach full opacity, then fills in the fields and clicks the named
 * button. The other closes the dialog after 10 s so a stuck dialog fails the test instead of
 * hanging it. The test then checks the dialog result, that the dialog faded out to zero opacity,
 * and that Cancel leaves the credentials empty.
 */
using System.Windows.Forms;
using L2.CommonControls;
using Xunit;

namespace Troubleshooter.Tests
{
    public class LogonDialogTests
    {
        /// <summary>
        /// Clicks the button once the fade-in has finished.
        /// </summary>
        [Theory]
        [InlineData("btnOk", DialogResult.OK, "trader1", "Secret123")]
        [InlineData("btnCancel", DialogResult.Cancel, "", "")]
        public void ButtonClosesTheDialogAfterTheFade(string button, DialogResult result, string user, string password)
        {
            using (var logon = new Logon())
            using (var click = new Timer { Interval = 10 })
            using (var guard = new Timer { Interval = 10000 })
            {
                var control = Helpers.Child<LogonControl>(logon, "logonControl1");
                bool timedOut = false;
                click.Tick += (s, e) =>
                {
                    // The timer keeps polling every 10 ms until Opacity reaches 1, so the click
                    // always lands after the fade-in.
                    if (logon.Opacity >= 1)
                    {
                        click.Stop();
                        // The same values are typed for both buttons; only the OK case expects
                        // them back from the dialog.
                        control.UserName = "trader1";
                        control.Password = "Secret123";
                        Helpers.Child<SubmitButton>(control, button).PerformClick();
                    }
                };
                guard.Tick += (s, e) =>
                {
                    timedOut = true;
                    logon.Close();
                };
                // Starting the timers on Shown means their ticks run inside the loop of
                // ShowDialog.
                logon.Shown += (s, e) =>
                {
                    click.Start();
                    guard.Start();
                };
                DialogResult shown = logon.ShowDialog();
                Assert.False(timedOut, "the dialog did not close within 10 s");
                Assert.Equal(result, shown);
                Assert.Equal(0, logon.Opacity);
                Assert.Equal((user, password), (logon.UserName, logon.Password));
            }
        }
    }
}
