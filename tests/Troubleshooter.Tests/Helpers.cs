/*
 * Holds test doubles and helpers shared by the test classes. RecordingView implements the logon
 * view and appends each callback as a Call under a lock. Tests read copies through Calls and block
 * in WaitFor, which Add wakes with PulseAll. Helpers covers several needs: reflection access to
 * private members, a throwaway working folder, a free port, control lookup, and message pumping or
 * modal closing for WinForms tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Troubleshooter.LogonProcess;
using Troubleshooter.LogonProcess.Events;

namespace Troubleshooter.Tests
{
    /// <summary>
    /// One recorded view callback: the stage name with its prefix removed, plus the status flag and
    /// message of the event value.
    /// </summary>
    internal class Call
    {
        public string Name;
        public bool Status;
        public string Message;

        public override string ToString() => Name + " " + Status + " " + Message;
    }

    /// <summary>
    /// Stands in RestLogon's place: records each view call, named without "AuthenticationService".
    /// </summary>
    internal class RecordingView : ILogonDiagnosticsView
    {
        /// <summary>
        /// Guarded by its own monitor. It is also the object that WaitFor waits on and that Add
        /// pulses.
        /// </summary>
        private readonly List<Call> _calls = new List<Call>();

        public List<Call> Calls
        {
            get
            {
                lock (_calls)
                {
                    // Returns a copy so callers can enumerate it while the service keeps adding
                    // from other threads.
                    return _calls.ToList();
                }
            }
        }

        /// <summary>
        /// Waits at most timeout ms for done to hold for the calls so far.
        /// </summary>
        public bool WaitFor(Func<List<Call>, bool> done, int timeout = 10000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (_calls)
            {
                // done runs inside the lock, so it sees a list that is not changing. Monitor.Wait
                // releases the lock while sleeping so Add can run. The 50 ms cap rechecks the
                // deadline even when no pulse arrives.
                while (!done(_calls) && DateTime.UtcNow < end)
                {
                    Monitor.Wait(_calls, 50);
                }
                // This last check decides the result, so it is true when done holds even if the
                // deadline has just passed.
                return done(_calls);
            }
        }

        /// <summary>
        /// CallerMemberName fills name with the calling handler's method name, so
        /// AuthenticationServiceRestLoginStatus becomes "RestLoginStatus". Replace removes every
        /// occurrence of the text, not only the leading one.
        /// </summary>
        private void Add(LogonStatusEventArgs<LogonStageMsgItem> e, [CallerMemberName] string name = null)
        {
            lock (_calls)
            {
                _calls.Add(new Call { Name = name.Replace("AuthenticationService", ""), Status = e.Value.Status, Message = e.Value.Message });
                // Wakes every WaitFor caller so each re-evaluates its condition against the new
                // call.
                Monitor.PulseAll(_calls);
            }
        }

        /// <summary>
        /// Each handler calls Add without a name argument, so the compiler supplies that handler's
        /// own method name.
        /// </summary>
        public void AuthenticationServiceRestLogin(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceFailoverWeblogic(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceSecomConnect(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceUserManagerLogin(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceSubAccountsRequested(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceExchangesDownload(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceInstrumentsDownload(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceRestLoginStatus(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceFailoverWeblogicStatus(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceSecomConnectStatus(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceUserManagerLoginStatus(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceSubAccountsRequestedStatus(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceExchangesDownloadStatus(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
        public void AuthenticationServiceInstrumentsDownloadStatus(object c, LogonStatusEventArgs<LogonStageMsgItem> e) => Add(e);
    }

    internal static class Helpers
    {
        /// <summary>
        /// Matches both instance and static non-public members, so one flag set serves either;
        /// public members are not found.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;

        /// <summary>
        /// Looks up the method by name only, on the target's runtime type. If overloads share the
        /// name, GetMethod throws AmbiguousMatchException.
        /// </summary>
        public static object CallPrivate(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, Private).Invoke(target, args);

        public static void SetPrivate(object target, string field, object value) =>
            target.GetType().GetField(field, Private).SetValue(target, value);

        /// <summary>
        /// Runs action with the current directory on a new temp folder that holds file (unless text
        /// is null), then restores the directory.
        /// </summary>
        public static T InFolder<T>(string file, string text, Func<T> action)
        {
            // The "N" format gives 32 hex digits without dashes, so each call gets its own new
            // folder.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string old = Environment.CurrentDirectory;
            Directory.CreateDirectory(folder);
            try
            {
                if (text != null)
                {
                    File.WriteAllText(Path.Combine(folder, file), text);
                }
                // The directory changes only after the file is written, so relative paths inside
                // action resolve into folder. The current directory belongs to the whole process.
                Environment.CurrentDirectory = folder;
                return action();
            }
            finally
            {
                // Restoring the directory before deleting the folder keeps the process from being
                // left inside a removed folder.
                Environment.CurrentDirectory = old;
                Directory.Delete(folder, true);
            }
        }

        public static int ClosedPort()
        {
            // Port 0 lets the OS pick a free port. After Stop nothing listens there, so connects
            // are refused unless something else takes the port meanwhile.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Searches all descendants. Single throws unless exactly one control has the name, and the
        /// cast throws if that control is of another type.
        /// </summary>
        public static T Child<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Pumps messages for at most 10 s until done holds.
        /// </summary>
        public static bool PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < end)
            {
                // DoEvents runs queued messages so timers and UI callbacks on this thread fire
                // while waiting. The 10 ms sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        /// <summary>
        /// Runs action while a timer closes every form that opens (a MessageBox); gives their captions.
        /// </summary>
        public static List<string> CloseModals(Action action)
        {
            var captions = new List<string>();
            // A WinForms timer ticks on this thread's message loop, so it fires only while action
            // pumps messages, for example inside a modal MessageBox loop.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList takes a copy of OpenForms because Close changes that collection while
                    // it is being enumerated.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        captions.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            // Captions come in the order the forms were closed; the list is empty if none opened.
            return captions;
        }
    }
}
