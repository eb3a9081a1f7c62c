/*
 * Exercises the download speed test by running it on a worker thread through Run, which hands back
 * whatever it threw. One case checks the speed message it raises and stores as Results. The other
 * points http_proxy at a loopback port nobody listens on and expects a WebException.
 */
using System;
using System.Net;
using System.Threading;
using Xunit;

namespace Troubleshooter.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// Runs the test on another thread for at most 10 s; gives what it threw.
        /// </summary>
        private static Exception Run(TestHTTPDownload test)
        {
            Exception error = null;
            var worker = new Thread(() =>
            {
                try
                {
                    test.Run();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            worker.Start();
            // The timed Join keeps a hung download from hanging the whole test run. Once Join
            // returns true, the worker's write to error can be read here.
            Assert.True(worker.Join(10000), "Run did not end");
            return error;
        }

        [Fact]
        public void ReportsTheSpeedOfTheDownload()
        {
            var test = new TestHTTPDownload();
            string heard = null;
            var done = new ManualResetEventSlim();
            test.SpeedKnownEvent += m => { heard = m; done.Set(); };
            Assert.Null(Run(test));
            // Run only proves nothing was thrown. This wait proves the event actually fired,
            // allowing up to 10 s.
            Assert.True(done.Wait(10000));
            // Accepts for example "512 K/sec" or "512.3 K/sec", with a comma allowed as the
            // decimal separator for other cultures.
            Assert.Matches(@"^\d+([.,]\d)? K/sec$", heard);
            Assert.Equal(heard, test.Results);
        }

        [Fact]
        public void ThrowsWhenNothingAnswers()
        {
            // Mono's GetSystemWebProxy reads http_proxy again on each call.
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            try
            {
                // ClosedPort gives a loopback port that was just released, so connecting to it is
                // refused. The finally puts back the earlier value, null included, so later tests
                // see the original setting.
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Helpers.ClosedPort() + "/");
                Assert.IsType<WebException>(Run(new TestHTTPDownload()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("http_proxy", proxy);
            }
        }
    }
}
