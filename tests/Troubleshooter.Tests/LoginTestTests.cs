/*
 * Drives LogonDiagnosticsService through LogonDiagnosticsController with a RecordingView and
 * checks the ordered stage calls it reports. Run starts a full login with the production
 * connection settings and waits until a caller-supplied condition holds. Handle only wires the
 * controller, then invokes a private handler by reflection, so a single reply or error code can be
 * fed in. Both helpers dispose the service before the calls are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using L2.Business;
using Troubleshooter.LogonProcess;
using Troubleshooter.Properties;
using Xunit;

namespace Troubleshooter.Tests
{
    public class LoginTestTests
    {
        /// <summary>
        /// The stage names the view sees from Secom connect through instruments download, in the
        /// order a successful run reports them. Tests prepend the REST or failover stages, or skip
        /// leading ones.
        /// </summary>
        private static readonly string[] SecomStages =
        {
            "SecomConnect", "SecomConnectStatus", "UserManagerLogin", "UserManagerLoginStatus",
            "SubAccountsRequested", "SubAccountsRequestedStatus", "ExchangesDownload",
            "ExchangesDownloadStatus", "InstrumentsDownload", "InstrumentsDownloadStatus"
        };

        /// <summary>
        /// The last stage of a full run, used as the wait condition.
        /// </summary>
        private static bool Finished(List<Call> calls) => calls.Any(c => c.Name == "InstrumentsDownloadStatus");

        /// <summary>
        /// Runs a Login Test as RestLogon does, waits for done and disposes the service.
        /// </summary>
        private static RecordingView Run(string user, string password, Func<List<Call>, bool> done)
        {
            var view = new RecordingView();
            using (var service = new LogonDiagnosticsService())
            {
                new LogonDiagnosticsController(view, service)
                    .Start(new UserCredentials(user, password), Settings.Default.ConnectionProd, "Production");
                // WaitFor blocks until done holds or 10 s pass. Its result is ignored, so a
                // timeout shows up as failed assertions on the calls.
                view.WaitFor(done);
            }
            return view;
        }

        /// <summary>
        /// Gives the calls that a private handler of a new service makes on the view.
        /// </summary>
        private static List<Call> Handle(Func<List<Call>, bool> done, Action<LogonDiagnosticsService> handle)
        {
            var view = new RecordingView();
            using (var service = new LogonDiagnosticsService())
            {
                // Built only for the wiring it does; the handler called next reports through this
                // view.
                new LogonDiagnosticsController(view, service);
                handle(service);
                view.WaitFor(done);
            }
            return view.Calls;
        }

        [Fact]
        public void RestAccountReachesInstrumentsDownload()
        {
            List<Call> calls = Run("trader1", "Secret123", Finished).Calls;
            // A REST account goes straight from RestLoginStatus to the Secom stages, with every
            // status true.
            Assert.Equal(new[] { "RestLogin", "RestLoginStatus" }.Concat(SecomStages), calls.Select(c => c.Name));
            Assert.All(calls, c => Assert.True(c.Status, c.ToString()));
        }

        [Fact]
        public void WebServiceAccountFailsOverAndReachesInstrumentsDownload()
        {
            List<Call> calls = Run("legacy1", "Legacy123", Finished).Calls;
            // A failover account gets a false RestLoginStatus, then FailoverWeblogic with two
            // status calls. Skip(4) starts at the second of those (index 4), so the first failover
            // status is not checked.
            Assert.Equal(new[] { "RestLogin", "RestLoginStatus", "FailoverWeblogic", "FailoverWeblogicStatus", "FailoverWeblogicStatus" }
                .Concat(SecomStages), calls.Select(c => c.Name));
            Assert.False(calls[1].Status);
            Assert.All(calls.Skip(4), c => Assert.True(c.Status, c.ToString()));
        }

        [Theory]
        [InlineData("trader1", "Wrong123", "Invalid Password")]
        [InlineData("nobody", "Secret123", "Invalid User Name")]
        public void RefusedLoginStopsBeforeSecom(string user, string password, string reason)
        {
            // Waits for three failover status calls, then gives Secom 500 ms more to show it never
            // starts.
            RecordingView view = Run(user, password, c => c.Count(x => x.Name == "FailoverWeblogicStatus") >= 3);
            Assert.False(view.WaitFor(c => c.Any(x => x.Name == "SecomConnect"), 500));
            List<Call> calls = view.Calls;
            Assert.False(calls.Single(c => c.Name == "RestLoginStatus").Status);
            List<Call> failover = calls.Where(c => c.Name == "FailoverWeblogicStatus").ToList();
            Assert.All(failover, c => Assert.False(c.Status, c.ToString()));
            // The reason has to appear in at least one failover message; the others may carry
            // different text.
            Assert.Contains(failover, c => c.Message == reason);
        }

        [Fact]
        public void SecomFailureTriesTheNextUrl()
        {
            // The first connection uses a closed port, so the Secom connect fails and the run
            // moves on to localhost port 17701. The file exists as ConnectionProd.xml in the
            // temporary current directory only while Run executes.
            string xml = "<L2Connections><Connection><URL>127.0.0.1</URL><Port>" + Helpers.ClosedPort() + "</Port></Connection>" +
                "<Connection><URL>localhost</URL><Port>17701</Port></Connection><Reconnect><Timeout>5000</Timeout></Reconnect></L2Connections>";
            List<Call> calls = Helpers.InFolder("ConnectionProd.xml", xml, () => Run("trader1", "Secret123", Finished)).Calls;
            Call failure = calls.First(c => c.Name == "SecomConnectStatus");
            Assert.False(failure.Status);
            Assert.Equal("Failure connecting to SECOM with URL 127.0.0.1, now trying localhost", failure.Message);
            List<Call> after = calls.Skip(calls.IndexOf(failure) + 1).ToList();
            // After the failed status the run continues with the remaining stages; Skip(1) drops
            // only SecomConnect.
            Assert.Equal(SecomStages.Skip(1), after.Select(c => c.Name));
            Assert.All(after, c => Assert.True(c.Status, c.ToString()));
        }

        [Theory]
        [InlineData("<x>", "UserManager login response has invaild format")]
        [InlineData("no fix", "Error creating fix message from UserManager login response")]
        [InlineData("35=5\u0001", "UserManager login response has message type = 5")]
        [InlineData("35=A\u000158=text\u0001", "UserManager login response has incomplete message")]
        [InlineData("35=A\u000110512=R1\u0001", "UserManager login response has incomplete message")]
        public void UserManagerReplyFailingACheckIsRefused(string reply, string message)
        {
            List<Call> calls = Handle(c => c.Count > 0,
                s => Helpers.CallPrivate(s, "OnBusinessMessage", reply, "Management", 1, "USERMANAGER"));
            Call call = Assert.Single(calls);
            Assert.Equal(("UserManagerLoginStatus", false, message), (call.Name, call.Status, call.Message));
        }

        [Theory]
        [InlineData("X", "<Feature>CNX_Dated_Flag</Feature>", "X*APP,USER1,Y,R1,E1")]
        [InlineData("", "<Features/>", "APP,USER1,N,R1,E1")]
        public void SubscriberDestinationGetsTheUserColumns(string destination, string text, string expected)
        {
            // With destination "X" and the dated-flag feature, the expected 9001 value is
            // "X*APP,USER1,Y,R1,E1". With an empty destination and no features it is
            // "APP,USER1,N,R1,E1": tag 1, the username, the flag, tag 10512, then tag 9002.
            string reply = "35=A\u00011=APP\u00019001=" + destination + "\u000110512=R1\u000158=" + text + "\u00019002=E1\u0001";
            List<Call> calls = Handle(Finished, s =>
            {
                // The username is set directly because no login ran to fill it.
                Helpers.SetPrivate(s, "_l2Username", "USER1");
                // As Start does: a run just disposed may set the static flag after its Dispose.
                Helpers.SetPrivate(s, "_exchangeInitialised", false);
                Helpers.CallPrivate(s, "OnBusinessMessage", reply, "Management", 1, "USERMANAGER");
            });
            // Read through the LogonInfo singleton, where the handler stores the reply with the
            // rebuilt 9001 field.
            Assert.Contains("\u00019001=" + expected + "\u0001", LogonInfo.Instance.SecomInfo);
            // After the accepted reply, the run continues from SubAccountsRequested to the end
            // with every status true.
            Assert.Equal(new[] { "UserManagerLoginStatus" }.Concat(SecomStages.Skip(5)), calls.Select(c => c.Name));
            Assert.All(calls, c => Assert.True(c.Status, c.ToString()));
        }

        [Theory]
        [InlineData(30070, "Your connection to L2 has been terminated\nPlease Contact your account administrator for further assistance")]
        [InlineData(30071, "An alternate logon has logged you off.")]
        [InlineData(12345, "Errorcode = 12345")]
        public void SecomErrorCodesAreReported(int code, string message)
        {
            // Codes 30070 and 30071 have fixed texts. Any other code is reported as "Errorcode = "
            // plus its number, as the 12345 case shows.
            List<Call> calls = Handle(c => c.Count > 0, s => Helpers.CallPrivate(s, "InstanceErrorMessage", code));
            Call call = Assert.Single(calls);
            Assert.Equal(("SecomConnectStatus", false, "Error connecting to SECOM : " + message), (call.Name, call.Status, call.Message));
        }
    }
}
