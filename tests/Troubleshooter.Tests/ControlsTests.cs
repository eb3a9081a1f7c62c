/*
 * Exercises the logon controls and helpers on live Windows Forms controls: LogonUpdateStatus
 * captions, colours and timed clearing; RestLogonControl's send and reset;
 * GlobalMethods.FireEvent; cross-thread ControlManipulationMethods.SetControlText; and the Section
 * layout. The timed tests wait through Helpers.PumpUntil on the test thread, and assert on label
 * text, colour and visibility.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using L2.CommonControls;
using Troubleshooter.LogonProcess;
using Xunit;

namespace Troubleshooter.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Each row pairs a status with the caption and named colour its label must show. After
        /// ClearStatus, every row must leave an empty, hidden label.
        /// </summary>
        [Theory]
        [InlineData(LogonUpdateStatus.UpdateStatus.EStatusProcessing, "Processing", "Orange")]
        [InlineData(LogonUpdateStatus.UpdateStatus.EStatusAccepted, "Success", "Green")]
        [InlineData(LogonUpdateStatus.UpdateStatus.EStatusRejected, "Failed", "Red")]
        public void StatusShowsItsCaptionInItsColourUntilCleared(LogonUpdateStatus.UpdateStatus status, string caption, string colour)
        {
            using (var form = new Form())
            {
                var control = new LogonUpdateStatus();
                form.Controls.Add(control);
                form.Show();
                // Single throws if the control ever holds other than one Label, so the assertions
                // below always read the status caption.
                Label label = control.Controls.OfType<Label>().Single();
                control.SetStatus(status, "message");
                Assert.Equal((caption, Color.FromName(colour), true), (label.Text, label.ForeColor, label.Visible));
                control.ClearStatus();
                Assert.Equal(("", false), (label.Text, label.Visible));
            }
        }

        /// <summary>
        /// Trace with TimeoutPeriod 1500: the second status is set at 0 ms and a new one at about
        /// 1000 ms. At 2000 ms, 1500 ms have passed since the second status but only about 1000
        /// since the latest, so Processing must still show. It is gone only if the period restarts
        /// on each status.
        /// </summary>
        [Fact]
        public void AutoClearWaitsAFullPeriodFromTheLatestStatus()
        {
            using (var form = new Form())
            {
                var control = new LogonUpdateStatus { TimerEnabled = true };
                form.Controls.Add(control);
                form.Show();
                Label label = control.Controls.OfType<Label>().Single();
                var clock = System.Diagnostics.Stopwatch.StartNew();
                control.SetStatus(LogonUpdateStatus.UpdateStatus.EStatusAccepted, "message");
                // At the default period the caption must survive a full second.
                Helpers.PumpUntil(() => clock.ElapsedMilliseconds > 1000);
                Assert.Equal("Success", label.Text);

                control.TimeoutPeriod = 1500;
                control.SetStatus(LogonUpdateStatus.UpdateStatus.EStatusAccepted, "message");
                clock.Restart();
                Helpers.PumpUntil(() => clock.ElapsedMilliseconds > 1000);
                control.SetStatus(LogonUpdateStatus.UpdateStatus.EStatusProcessing, "message");
                Helpers.PumpUntil(() => clock.ElapsedMilliseconds > 2000);
                Assert.Equal("Processing", label.Text);

                control.SetStatus(LogonUpdateStatus.UpdateStatus.EStatusRejected, "message");
                // PumpUntil's result is asserted, so the test fails if the label never hides.
                Assert.True(Helpers.PumpUntil(() => !label.Visible));
            }
        }

        [Fact]
        public void SendWithAnEmptyFieldIsRefused()
        {
            using (var control = new RestLogonControl())
            {
                bool sent = false;
                control.Send += (u, p, s, a) => sent = true;
                Helpers.Child<TextBox>(control, "txtUsername").Text = "trader1";
                var send = Helpers.Child<SubmitButton>(control, "btnSend");
                // Only the user name is filled. One click must show exactly one modal, captioned
                // ERROR_CAPTION, and must neither raise Send nor disable the button.
                Assert.Equal(new[] { RestLogonControl.ERROR_CAPTION }, Helpers.CloseModals(send.PerformClick));
                Assert.False(sent);
                Assert.True(send.Enabled);
            }
        }

        [Fact]
        public void ResetClearsTheRowsAndEnablesSend()
        {
            using (var c = new RestLogonControl())
            {
                string sent = null;
                bool reset = false;
                c.Send += (u, p, s, a) => sent = string.Join(",", u, p, s, a);
                c.Reset += () => reset = true;
                Helpers.Child<TextBox>(c, "txtUsername").Text = "trader1";
                Helpers.Child<TextBox>(c, "txtPassword").Text = "Secret123";
                var send = Helpers.Child<SubmitButton>(c, "btnSend");
                send.PerformClick();
                // With only the two text boxes filled, the third and fourth Send arguments are
                // ConnectionProd.xml and Production. A successful send disables the button.
                Assert.Equal("trader1,Secret123,ConnectionProd.xml,Production", sent);
                Assert.False(send.Enabled);

                var rows = new (Label Name, Label Status, LogonUpdateStatus Image)[]
                {
                    (c.LblRestAuthentication, c.LblRestStatus, c.ImgRestStatus),
                    (c.LblSecomConnect, c.LblSecomStatus, c.ImgSecomStatus),
                    (c.LblUserManager, c.LblUserManagerStatus, c.ImgUserManagerStatus),
                    (c.LblSubAccounts, c.LblSubAccountsStatus, c.ImgSubAccountsStatus),
                    (c.LblExchanges, c.LblExchangesStatus, c.ImgExchangesStatus),
                    (c.LblInstruments, c.LblInstrumentsStatus, c.ImgInstrumentsStatus),
                    (c.LblFailoverWeblogic, c.LblRestStatus, c.ImgFailoverWeblogicStatus)
                };
                // Every row is forced visible and marked Failed in red, so the reset has something
                // to undo in each field checked below.
                foreach (var row in rows)
                {
                    row.Name.Visible = row.Status.Visible = row.Image.Visible = true;
                    row.Status.Text = "Failed";
                    row.Status.ForeColor = Color.Red;
                }
                Helpers.Child<SubmitButton>(c, "btnReset").PerformClick();

                Assert.True(reset);
                Assert.True(send.Enabled);
                Assert.Equal("", Helpers.Child<TextBox>(c, "txtUsername").Text + Helpers.Child<TextBox>(c, "txtPassword").Text);
                // Reset must hide the name, the status and the image of every row, and restore the
                // status to In Progress in white.
                Assert.All(rows, row => Assert.Equal((false, false, false, "In Progress", Color.White),
                    (row.Name.Visible, row.Status.Visible, row.Image.Visible, row.Status.Text, row.Status.ForeColor)));
            }
        }

        [Fact]
        public void FireEventReachesEveryListener()
        {
            var heard = new ConcurrentBag<string>();
            // The countdown waits for all three listeners, and the bag accepts adds from any
            // thread. Sorting makes the check independent of the order in which listeners run.
            var done = new CountdownEvent(3);
            TestResultDelegate listeners = null;
            foreach (string name in new[] { "a", "b", "c" })
            {
                // Each loop pass captures its own name, so the three listeners add a!, b! and c!
                // rather than one name three times.
                listeners += m => { heard.Add(name + m); done.Signal(); };
            }
            GlobalMethods.FireEvent(listeners, "!");
            Assert.True(done.Wait(10000));
            Assert.Equal(new[] { "a!", "b!", "c!" }, heard.OrderBy(h => h));
        }

        [Fact]
        public void SetControlTextFromAnotherThreadRunsOnTheControlsThread()
        {
            using (var label = new Label())
            {
                // Reading Handle creates the label's window on the test thread before the worker
                // touches it.
                Assert.NotEqual(IntPtr.Zero, label.Handle);
                int setOn = 0;
                label.TextChanged += (s, e) => setOn = Thread.CurrentThread.ManagedThreadId;
                var worker = new Thread(() => ControlManipulationMethods.SetControlText(label, "done"));
                worker.Start();
                Assert.True(worker.Join(10000));
                // The text is expected only after the worker has finished, while the test thread
                // waits in PumpUntil. TextChanged must then have fired on the test thread, not the
                // worker.
                Assert.True(Helpers.PumpUntil(() => label.Text == "done"));
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, setOn);
            }
        }

        [Fact]
        public void SectionClientAreaStartsBelowTheHeader()
        {
            // The header is 20 high as designed; Mono's font metrics (7x14, not 6x13) scale it to 22.
            using (var section = new Section())
            {
                // Comparing with the header control's actual height, rather than a fixed number,
                // keeps the check true whatever the font scaling.
                Assert.Equal(section.Controls.OfType<SectionControl>().Single().Height, section.ClientRectangle.Y);
            }
        }
    }
}
