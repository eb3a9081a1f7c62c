// Stand-in for the download server, reached as an HTTP proxy on loopback: any GET is answered
// with a body of BodySize bytes.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInServers
{
    class DownloadServer
    {
        public const int BodySize = 2 * 1024 * 1024;

        public void Serve(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Answer(client)) { IsBackground = true }.Start();
            }
        }

        private static void Answer(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    Console.WriteLine("Download: " + requestLine);
                    if (requestLine == null || !requestLine.StartsWith("GET "))
                    {
                        return;
                    }
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: " +
                        BodySize + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(new byte[BodySize], 0, BodySize);
                }
                catch (IOException ex)
                {
                    Console.WriteLine("Download: " + ex.Message);
                }
            }
        }
    }
}
