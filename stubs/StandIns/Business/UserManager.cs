// Stand-in for the outside library L2.Business: the logged-on user's session values.
using System;

namespace L2.Business
{
    /// <summary>
    /// A change to the user's session that the UserManager hands to its owner.
    /// </summary>
    public interface IUpdate
    {
    }

    public delegate void UserManagerUpdateDelegate(IUpdate update);

    public class UserManager : IDisposable
    {
        /// <summary>
        /// The SECOM server that takes logon and logout messages.
        /// </summary>
        public const string UserManagerServerName = "USERMANAGER";

        private static int _orderID;
        private static int _quoteID;
        private static string _openOverrideExchanges;
        private UserManagerUpdateDelegate _onUpdate;

        /// <summary>
        /// The new session is the first update, handed on at once.
        /// </summary>
        public UserManager(UserManagerUpdateDelegate onUpdate)
        {
            _onUpdate = onUpdate;
            _onUpdate?.Invoke(new SessionStarted());
        }

        public static bool IsTwoFactorAuthentication { get; set; }

        public static string ClientsIPAddress { get; set; }

        public static void SetOrderID(int orderID)
        {
            _orderID = orderID;
        }

        public static void SetQuoteID(int quoteID)
        {
            _quoteID = quoteID;
        }

        public static void SetOpenOverrideExchanges(string exchanges)
        {
            _openOverrideExchanges = exchanges;
        }

        public void Dispose()
        {
            _onUpdate = null;
        }

        private class SessionStarted : IUpdate
        {
        }
    }
}
