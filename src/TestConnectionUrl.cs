/*
 * Checks a connection config file and can rewrite its URL. Run reads the file named by
 * Settings.Default.ConnectionProd and pulls the URL, Port and Timeout values out with a plain text
 * tag search. It fires Failed when a value is missing or not numeric. On the CORPDOMAIN domain it
 * fires Fix when the URL differs from Settings.Default.ConnectionURL, and otherwise it fires
 * Passed with the URL. FixConfigurationUrl reuses the file name, text and URL that Run stored in
 * fields, so it depends on an earlier Run having read them. RenderResults draws Results centred in
 * a colour chosen from its value.
 */
using System;
using System.Drawing;
using System.IO;
using Troubleshooter.Properties;

namespace Troubleshooter
{
    public class TestConnectionUrl : ITest
    {
        /// <summary>
        /// Read once when the instance is created. Run compares against it and FixConfigurationUrl
        /// writes it into the file.
        /// </summary>
        private readonly string _prodConnectionUrl = Settings.Default.ConnectionURL;

        private string _results = string.Empty;
        private string _configFileName;
        private string _xmlString;
        private string _url;

        public event TestResultDelegate Passed;
        public event TestResultDelegate Failed;
        public event TestResultDelegate Fix;

        public void Run()
        {
            try
            {
                // The file name, its text and the URL are kept in fields so that
                // FixConfigurationUrl can rewrite the same file later.
                _configFileName = Settings.Default.ConnectionProd;
                _xmlString = File.ReadAllText(_configFileName);

                _url = GetDataForTag("URL", _xmlString);
                if (string.IsNullOrEmpty(_url))
                {
                    Results = "Error";
                    GlobalMethods.FireEvent(Failed, "URL Not Found In Config File");
                    return;
                }

                string portString = GetDataForTag("Port", _xmlString);
                int port;
                // Both cases fail here: "<Port></Port>" gives an empty string, and
                // "<Port>abc</Port>" gives "abc", which TryParse rejects.
                if (string.IsNullOrEmpty(portString) || !int.TryParse(portString, out port))
                {
                    Results = "Error";
                    GlobalMethods.FireEvent(Failed, "Port Not Found In Config File");
                    return;
                }

                string timeoutString = GetDataForTag("Timeout", _xmlString);
                int timeout;
                if (string.IsNullOrEmpty(timeoutString) || !int.TryParse(timeoutString, out timeout))
                {
                    Results = "Error";
                    GlobalMethods.FireEvent(Failed, "Timeout Not Found In Config File");
                    return;
                }

                // The domain name is upper-cased, so any letter case matches, but the URL
                // comparison is exact. A mismatch fires Fix instead of Failed, so a caller can
                // offer FixConfigurationUrl.
                if (Environment.UserDomainName.ToUpper() == "CORPDOMAIN" && _url != _prodConnectionUrl)
                {
                    Results = "Error";
                    GlobalMethods.FireEvent(Fix, "Incorrect URL for connection");
                    return;
                }

                Results = "Success";
                GlobalMethods.FireEvent(Passed, _url);
            }
            catch (Exception ex)
            {
                // Any other error, for example a missing file from ReadAllText, is reported
                // through Failed with the exception message.
                Results = "Error";
                GlobalMethods.FireEvent(Failed, ex.Message);
            }
        }

        /// <summary>
        /// Plain text search, not XML parsing: returns the text between the first opening tag and
        /// the next closing tag. For "&lt;Port&gt;443&lt;/Port&gt;" with tagName "Port", the result
        /// is "443". Returns null when either tag is missing, and an empty string for
        /// "&lt;Port&gt;&lt;/Port&gt;".
        /// </summary>
        private string GetDataForTag(string tagName, string xmlString)
        {
            string retVal = null;
            string tag1 = "<" + tagName + ">";
            string tag2 = "</" + tagName + ">";

            if (!string.IsNullOrEmpty(xmlString))
            {
                int foundPos1 = xmlString.IndexOf(tag1, StringComparison.Ordinal);
                if (foundPos1 < 0)
                    return retVal;
                int foundPos2 = foundPos1 + tag1.Length;
                int foundPos3 = xmlString.IndexOf(tag2, foundPos2, StringComparison.Ordinal);
                if (foundPos3 < 0)
                    return retVal;
                retVal = xmlString.Substring(foundPos2, (foundPos3 - foundPos2));
            }
            return retVal;
        }

        public void FixConfigurationUrl()
        {
            try
            {
                // Outside that domain nothing is written and no event fires, so Results keeps
                // whatever Run set.
                if (Environment.UserDomainName.ToUpper() == "CORPDOMAIN")
                {
                    // Replace swaps every occurrence of the old URL text anywhere in the file, not
                    // only the text between the URL tags. If Run never stored _xmlString or _url,
                    // the exception raised here ends in the general catch.
                    string newXmlString = _xmlString.Replace(_url, _prodConnectionUrl);
                    File.WriteAllText(_configFileName, newXmlString);
                    Results = "Success";
                    GlobalMethods.FireEvent(Passed, "Connection URL fixed");
                }
            }
            catch (FileNotFoundException fe)
            {
                // This catch comes before the general one, so a missing file gets its own message.
                Results = "Error";
                GlobalMethods.FireEvent(Failed, "Error - Connection File not found " + fe.Message);
            }
            catch (Exception ex)
            {
                Results = "Error";
                GlobalMethods.FireEvent(Failed, ex.Message);
            }
        }

        #region ITest Members

        public string Results 
        {
            get => _results;
            set => _results = value;
        }

        public void RenderResults(Graphics theGfx, RectangleF theRegion, Font theFont)
        {
            // Centring example: for a 200x40 region and a 60x20 string, y = (40-20)*0.5+8 = 18 and
            // x = (200-60)*0.5 = 70.
            SizeF theStringSize = theGfx.MeasureString(Results, theFont);
            float textHeight = (theRegion.Height - theStringSize.Height);

            textHeight = (textHeight * 0.5f);
            textHeight = textHeight + 8;
            float textWidthOffset = (theRegion.Width - theStringSize.Width);

            textWidthOffset = textWidthOffset * 0.5f;

            Color theFontColour = Color.FromArgb(0, 255, 0);

            if (Results != "Success")
            {
                // Any value other than Success or Error, such as the initial empty string, is
                // drawn in orange.
                theFontColour = Results == "Error"
                                    ? Color.FromArgb(255, 0, 0)
                                    : Color.FromArgb(247, 148, 29);

            }

            using (Brush outputTextBrush = new SolidBrush(theFontColour))
			    theGfx.DrawString(Results, theFont, outputTextBrush, textWidthOffset, textHeight);
		}
        #endregion
    }
}
