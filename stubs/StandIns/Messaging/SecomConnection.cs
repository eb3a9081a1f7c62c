// Stand-in for the outside library L2.Messaging: a SECOM client over TCP. Each message is one
// line: the client sends "group|server|FIX text", the server answers "group|messageId|server|FIX
// text". The stand-in server is stubs/Servers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace L2.Messaging
{
    public enum InterestGroupName
    {
        Management
    }

    public delegate void SecomConnectionDelegate();

    public delegate void SecomErrorDelegate(int errorCode);

    public delegate void SecomMessageDelegate(string theMessage, string theGroup, int messageId, string theServer);

    public class SecomConnection
    {
        /// <summary>
        /// Raised through ErrorMessage when an open connection is lost.
        /// </summary>
        public const int ConnectionLostError = 30044;

        private static readonly object InstanceLock = new object();
        private static SecomConnection _instance;

        private readonly List<KeyValuePair<InterestGroupName, SecomMessageDelegate>> _interests =
            new List<KeyValuePair<InterestGroupName, SecomMessageDelegate>>();
        private TcpClient _client;
        private StreamWriter _writer;
        private string _url;
        private int _port;
        private int _timeout;

        public event SecomConnectionDelegate ConnectionAttemptSucceeded;
        public event SecomConnectionDelegate ConnectionAttemptFailed;
        public event SecomConnectionDelegate ReconnectionAttemptSucceeded;
        public event SecomErrorDelegate ErrorMessage;

        public static SecomConnection Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    return _instance ?? (_instance = new SecomConnection());
                }
            }
        }

        public static void DestroyInstance()
        {
            lock (InstanceLock)
            {
                _instance?.Close();
                _instance = null;
            }
        }

        /// <summary>
        /// Raises ConnectionAttemptSucceeded, or ConnectionAttemptFailed when no connection is made
        /// within timeout milliseconds.
        /// </summary>
        public void Connect(string userName, string kek, string url, int port, int timeout)
        {
            _url = url;
            _port = port;
            _timeout = timeout;
            if (Open())
            {
                ConnectionAttemptSucceeded?.Invoke();
            }
            else
            {
                ConnectionAttemptFailed?.Invoke();
            }
        }

        /// <summary>
        /// Connects again to the last URL and port.
        /// </summary>
        public void ReConnect()
        {
            if (Open())
            {
                ReconnectionAttemptSucceeded?.Invoke();
            }
            else
            {
                ConnectionAttemptFailed?.Invoke();
            }
        }

        /// <summary>
        /// Handlers added for a group receive every message that arrives for that group.
        /// </summary>
        public void AddInterest(InterestGroupName group, string subject, SecomMessageDelegate handler)
        {
            lock (_interests)
            {
                _interests.Add(new KeyValuePair<InterestGroupName, SecomMessageDelegate>(group, handler));
            }
        }

        public void RemoveInterest(InterestGroupName group, SecomMessageDelegate handler)
        {
            lock (_interests)
            {
                _interests.Remove(new KeyValuePair<InterestGroupName, SecomMessageDelegate>(group, handler));
            }
        }

        /// <summary>
        /// Stops delivering messages to every handler.
        /// </summary>
        public void StopAllMessages()
        {
            lock (_interests)
            {
                _interests.Clear();
            }
        }

        /// <summary>
        /// Does nothing when no connection is open.
        /// </summary>
        public void SendMessage(string message, InterestGroupName group, string server)
        {
            lock (_interests)
            {
                try
                {
                    _writer?.WriteLine(group + "|" + server + "|" + message);
                }
                catch (IOException)
                {
                    // The reader sees the lost connection and reports it.
                }
            }
        }

        private bool Open()
        {
            Close();
            TcpClient client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(_url, _port).Wait(_timeout))
                {
                    client.Close();
                    return false;
                }
            }
            catch (Exception)
            {
                client.Close();
                return false;
            }
            _writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            _client = client;
            new Thread(Read) { IsBackground = true }.Start(client);
            return true;
        }

        private void Close()
        {
            TcpClient client = _client;
            _client = null;
            _writer = null;
            client?.Close();
        }

        private void Read(object state)
        {
            TcpClient client = (TcpClient)state;
            try
            {
                StreamReader reader = new StreamReader(client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Deliver(line.Split(new[] { '|' }, 4));
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            // A connection closed by Close is no longer current, and is not reported.
            if (client == _client)
            {
                Close();
                ErrorMessage?.Invoke(ConnectionLostError);
            }
        }

        private void Deliver(string[] fields)
        {
            InterestGroupName group;
            int messageId;
            if (fields.Length < 4 || !Enum.TryParse(fields[0], out group) || !int.TryParse(fields[1], out messageId))
            {
                return;
            }
            List<SecomMessageDelegate> handlers = new List<SecomMessageDelegate>();
            lock (_interests)
            {
                _interests.FindAll(i => i.Key == group).ForEach(i => handlers.Add(i.Value));
            }
            foreach (SecomMessageDelegate handler in handlers)
            {
                handler(fields[3], fields[0], messageId, fields[2]);
            }
        }
    }
}
