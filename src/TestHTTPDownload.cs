/*
 * Times an HTTP download of a fixed file, fetched through the system proxy with the default
 * credentials. It counts the bytes read in 512-byte chunks and converts the total to kilobytes per
 * second. It then stores the speed text in Results and fires SpeedKnownEvent with it. Exceptions
 * from the request or the stream are not caught here, so they reach the caller of Run.
 */
using System;
using System.Net;
using System.Drawing;

namespace Troubleshooter
{
	/// <summary>
	/// Measures the download speed of a test file.
	/// </summary>
	internal class TestHTTPDownload : ITest
	{
		private string m_results = "";

		public event TestResultDelegate SpeedKnownEvent;

        public void Run()
        {
            DownloadFile();
        }

        // Main function
        private void DownloadFile()
        {
            // first get default proxy
            IWebProxy theProxy = System.Net.WebRequest.GetSystemWebProxy();
            // The proxy authenticates with the credentials of the logged-on user, the same ones
            // given to the request below.
            theProxy.Credentials = System.Net.CredentialCache.DefaultCredentials;

            // create the request
            HttpWebRequest Request = (HttpWebRequest)WebRequest.Create("http://downloads.example/content/files/l2_trading_manual.pdf");
            Request.Credentials = CredentialCache.DefaultCredentials;
            Request.Proxy = theProxy;

            // get the response
            using HttpWebResponse Response = (HttpWebResponse)Request.GetResponse();

            // start counting bytes
            long bytesSoFar = 0;

            // allocate a buffer to read into
            int nBytes;
            Byte[] BufferRead = new Byte[512];

            // read the content returned by the server, timing it
            long start = DateTime.Now.Ticks;
            // start is taken after GetResponse returns, so the timing covers only reading the
            // body. The loop ends when Read returns 0, at the end of the stream.
            while ((nBytes = Response.GetResponseStream().Read(BufferRead, 0, 512)) > 0)
            {
                // increment the bytes so far downloaded
                bytesSoFar = bytesSoFar + nBytes;
            }

            long end = DateTime.Now.Ticks;
            long ticksPassed = end - start;
            TimeSpan ts = new TimeSpan(ticksPassed);
            // Example: 2,097,152 bytes in 4 seconds gives 524,288 bytes/s, which becomes 512 after
            // dividing by 1024, so Results is "512 K/sec".
            double Speed = bytesSoFar / ts.TotalSeconds;
            Speed /= 1024.0;
            Speed = Math.Round(Speed, 1);

			Results = Convert.ToString(Speed) + " K/sec";
			GlobalMethods.FireEvent(SpeedKnownEvent, Results);

            // close the response stream
            Response.Close();
        }
        #region ITest Members

        public string Results 
        {
            set { m_results = value;}
            get { return m_results; }
        }

        public void RenderResults(Graphics theGfx, RectangleF theRegion, Font theFont)
        {
            SizeF theStringSize = theGfx.MeasureString(Results, theFont);
            float textHeight = (theRegion.Height - theStringSize.Height);

            textHeight = (textHeight * 0.5f);
            textHeight = textHeight + 8;
            float textWidthOffset = (theRegion.Width - theStringSize.Width);

            textWidthOffset = textWidthOffset * 0.5f; 

			// The text is always green here, whatever Results holds.
			Color theFontColour = Color.FromArgb(0, 255, 0);

            using (Brush outputTextBrush = new SolidBrush(theFontColour))
			    theGfx.DrawString(Results, theFont, outputTextBrush, textWidthOffset, textHeight);
		}

		#endregion
	}
}
