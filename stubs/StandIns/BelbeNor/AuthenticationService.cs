// Stand-in for the web reference Troubleshooter.BelbeNor: the older web-service sign-in. It checks
// the credentials against stubs/accounts.txt (accounts marked webservice) instead of calling the
// service; like the service, it takes them in any case.
using System;
using System.Web.Services.Protocols;
using System.Xml;
using L2.Business.Rest.Utils;

namespace Troubleshooter.BelbeNor
{
    public class L2User
    {
        public string UserName { get; set; }
    }

    public class AuthenticatedL2Client
    {
        public string Kek { get; set; }

        public string L2UserName { get; set; }

        public L2User User { get; set; }
    }

    [System.Web.Services.WebServiceBinding(Name = "AuthenticationService")]
    public class AuthenticationService : SoapHttpClientProtocol
    {
        /// <summary>
        /// A refused login throws a SoapException whose detail holds the ErrorCode.
        /// </summary>
        public AuthenticatedL2Client authenticateGetKey(string userName, string password)
        {
            Account account = Account.Find("webservice", userName);
            if (account == null)
            {
                throw Refused("INVALID_USER", "Unknown user " + userName);
            }
            if (!string.Equals(account.Password, password, StringComparison.OrdinalIgnoreCase))
            {
                throw Refused("INVALID_PASSWORD", "Wrong password for " + userName);
            }
            return new AuthenticatedL2Client
            {
                Kek = account.Kek,
                L2UserName = account.L2UserName,
                User = new L2User { UserName = userName }
            };
        }

        private SoapException Refused(string errorCode, string message)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement detail = doc.CreateElement(SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            detail.AppendChild(doc.CreateElement("ErrorCode")).InnerText = errorCode;
            return new SoapException(message, SoapException.ClientFaultCode, Url, detail);
        }
    }
}
