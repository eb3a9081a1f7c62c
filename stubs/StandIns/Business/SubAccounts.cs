// Stand-in for the outside library L2.Business: the sub-account request, sent over SECOM to the
// UserManager server.
using System;
using L2.GeneralFunctionLibrary.Fix;
using L2.Messaging;

namespace L2.Business
{
    public class SubAccountRequester
    {
        /// <summary>
        /// The request's message type.
        /// </summary>
        public const string MessageTypeUusa = "UUSA";

        /// <summary>
        /// The reply's message type, which carries the sub-accounts.
        /// </summary>
        public const string MessageTypeUusad = "UUSAD";

        public event EventHandler DownloadCompleteEvent;

        internal void OnMessage(string theMessage, string theGroup, int messageId, string theServer)
        {
            FixMessage message;
            try
            {
                message = new FixMessage(theMessage);
            }
            catch (FormatException)
            {
                return;
            }
            string type;
            if (message.TryGet(FixTag.MsgType, out type) && type == MessageTypeUusad)
            {
                SecomConnection.Instance.RemoveInterest(InterestGroupName.Management, OnMessage);
                DownloadCompleteEvent?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class SubAccountRequestHandler
    {
        private readonly SubAccountRequester _requester;

        public SubAccountRequestHandler(SubAccountRequester requester)
        {
            _requester = requester;
        }

        /// <summary>
        /// The reply raises the requester's DownloadCompleteEvent.
        /// </summary>
        public void RequestSubAccounts(string userName, string hostName, string patchVersion, string userText, string userColumns)
        {
            SecomConnection.Instance.AddInterest(InterestGroupName.Management, "TX", _requester.OnMessage);

            FixMessage request = new FixMessage();
            request.Set(FixTag.MsgType, SubAccountRequester.MessageTypeUusa);
            request.Set(FixTag.SenderCompID, userName);
            request.Set(FixTag.SenderSubID, hostName);
            request.Set(FixTag.Tag20003, patchVersion);
            request.Set(FixTag.Text, userText);
            request.Set(FixTag.SubscriberDestination, userColumns);
            SecomConnection.Instance.SendMessage(request.ToString(), InterestGroupName.Management, UserManager.UserManagerServerName);
        }
    }
}
