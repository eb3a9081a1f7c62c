// Stand-in for the outside library L2.Business: the connection file reader.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace L2.Business
{
    public class L2Connection
    {
        public string URL { get; set; }

        public int? Port { get; set; }
    }

    public class L2Reconnect
    {
        /// <summary>
        /// Milliseconds allowed for each connection attempt.
        /// </summary>
        public int? Timeout { get; set; }
    }

    /// <summary>
    /// The SECOM connections of one L2 instance, read from an XML file of &lt;Connection&gt;
    /// entries (URL, Port) and a &lt;Reconnect&gt; Timeout.
    /// </summary>
    public class L2ConnectionDetails
    {
        public List<L2Connection> ConnectionList { get; } = new List<L2Connection>();

        public L2Reconnect Reconnect { get; } = new L2Reconnect();

        /// <summary>
        /// Leaves details as they were and gives the reason when the file is missing, is not XML
        /// or has no connection entry.
        /// </summary>
        public static bool ParseConfigFile(string fileName, ref L2ConnectionDetails details, out string reason)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(fileName);
            }
            catch (IOException ex)
            {
                reason = "Connection file could not be read: " + ex.Message;
                return false;
            }
            catch (XmlException ex)
            {
                reason = "Connection file is not valid XML: " + ex.Message;
                return false;
            }

            L2ConnectionDetails parsed = new L2ConnectionDetails();
            foreach (XmlElement entry in doc.GetElementsByTagName("Connection"))
            {
                parsed.ConnectionList.Add(new L2Connection { URL = entry["URL"]?.InnerText, Port = ReadInt(entry["Port"]) });
            }
            if (parsed.ConnectionList.Count == 0)
            {
                reason = "No connection entry in " + fileName;
                return false;
            }
            parsed.Reconnect.Timeout = ReadInt(doc.GetElementsByTagName("Timeout")[0]);

            details = parsed;
            reason = null;
            return true;
        }

        private static int? ReadInt(XmlNode node)
        {
            int value;
            return node != null && int.TryParse(node.InnerText, out value) ? value : (int?)null;
        }
    }
}
