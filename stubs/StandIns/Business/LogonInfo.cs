// Stand-in for the outside library L2.Business: where a logon's details are kept for the client.
namespace L2.Business
{
    public class LogonInfo
    {
        public static LogonInfo Instance { get; } = new LogonInfo();

        /// <summary>
        /// The sign-in service's answer, as FIX text.
        /// </summary>
        public string WebServiceInfo { get; set; }

        /// <summary>
        /// The UserManager's logon reply, as FIX text.
        /// </summary>
        public string SecomInfo { get; set; }
    }
}
