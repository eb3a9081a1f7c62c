/*
 * Runs TestConnectionUrl against connection files and checks three things for each case: whether
 * Passed or Failed is raised, the message it carries, and Results.
 */
using System.Threading;
using Xunit;

namespace Troubleshooter.Tests
{
    public class ConnectionUrlTests
    {
        /// <summary>
        /// Runs the test on the connection file of the current directory: the event, its message
        /// and Results.
        /// </summary>
        private static (string, string, string) Run()
        {
            var test = new TestConnectionUrl();
            string outcome = null;
            string message = null;
            // Either handler sets the event, so the wait ends on whichever outcome comes first.
            // The 10-second bound turns a run that raises neither event into a failed assertion
            // rather than a hung test.
            var done = new ManualResetEventSlim();
            test.Passed += m => { outcome = "Passed"; message = m; done.Set(); };
            test.Failed += m => { outcome = "Failed"; message = m; done.Set(); };
            test.Run();
            Assert.True(done.Wait(10000), "no event raised");
            return (outcome, message, test.Results);
        }

        [Fact]
        public void ShippedProductionFilePasses()
        {
            // The shipped production file must pass, and its message must be the URL it names,
            // localhost.
            Assert.Equal(("Passed", "localhost", "Success"), Run());
        }

        /// <summary>
        /// Each row breaks one tag, either by leaving it out or by giving a non-number. A Port of x
        /// or a Timeout of 5s gives the same Not Found message as a missing tag. The null row
        /// expects a message naming ConnectionProd.xml.
        /// </summary>
        [Theory]
        [InlineData("<Port>17701</Port><Timeout>5000</Timeout>", "URL Not Found In Config File")]
        [InlineData("<URL>localhost</URL><Timeout>5000</Timeout>", "Port Not Found In Config File")]
        [InlineData("<URL>localhost</URL><Port>x</Port><Timeout>5000</Timeout>", "Port Not Found In Config File")]
        [InlineData("<URL>localhost</URL><Port>17701</Port>", "Timeout Not Found In Config File")]
        [InlineData("<URL>localhost</URL><Port>17701</Port><Timeout>5s</Timeout>", "Timeout Not Found In Config File")]
        [InlineData(null, "ConnectionProd.xml")]
        public void MissingTagOrFileFails(string xml, string message)
        {
            var (outcome, text, results) = Helpers.InFolder("ConnectionProd.xml", xml, Run);
            Assert.Equal(("Failed", "Error"), (outcome, results));
            Assert.Contains(message, text);
        }
    }
}
