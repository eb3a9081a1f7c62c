// Stand-in for the SECOM server and the UserManager behind it, on loopback. It reads the lines
// that L2.Messaging.SecomConnection sends ("group|server|FIX text") and answers
// "group|messageId|server|FIX text": the UserManager logon ("A") with the user's rule and features,
// the sub-account request with the user's sub-accounts; a logout ("5") closes the connection.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using L2.Business;
using L2.GeneralFunctionLibrary.Fix;

namespace StandInServers
{
    class SecomServer
    {
        private int _messageId;

        public void Serve(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Talk(client)) { IsBackground = true }.Start();
            }
        }

        private void Talk(TcpClient client)
        {
            using (client)
            {
                try
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] fields = line.Split(new[] { '|' }, 3);
                        FixMessage request = new FixMessage(fields[2]);
                        string type = request.GetEntry(FixTag.MsgType).Value;
                        string user = request.GetEntry(FixTag.SenderCompID).Value;
                        Console.WriteLine("SECOM: {0} from {1}", type, user);
                        if (type == "5")
                        {
                            return;
                        }
                        FixMessage reply = type == "A" ? LogonReply(user)
                            : type == SubAccountRequester.MessageTypeUusa ? SubAccountsReply(user) : null;
                        if (reply != null)
                        {
                            writer.WriteLine("{0}|{1}|{2}|{3}", fields[0], Interlocked.Increment(ref _messageId), fields[1], reply);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("SECOM: " + ex.Message);
                }
            }
        }

        private static FixMessage LogonReply(string user)
        {
            FixMessage reply = new FixMessage();
            reply.Set(FixTag.MsgType, "A");
            reply.Set(FixTag.Account, "Troubleshooter");
            reply.Set(FixTag.SenderCompID, UserManager.UserManagerServerName);
            reply.Set(FixTag.Tag10512, "RULE-" + user);
            reply.Set(FixTag.Text, "<Features><Feature>CNX_Dated_Flag</Feature></Features>");
            reply.Set(FixTag.ApplyChangeToChildEntry, "STANDIN");
            reply.Set(FixTag.NextAvailableOrderId, "1");
            reply.Set(FixTag.NextAvailableQuoteId, "1");
            return reply;
        }

        private static FixMessage SubAccountsReply(string user)
        {
            FixMessage reply = new FixMessage();
            reply.Set(FixTag.MsgType, SubAccountRequester.MessageTypeUusad);
            reply.Set(FixTag.Account, user + "-01," + user + "-02");
            return reply;
        }
    }
}
