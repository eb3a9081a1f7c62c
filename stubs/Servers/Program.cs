// Starts the stand-in servers on loopback: SECOM on port 17701 (where the shipped connection files
// point) and the download server on port 18080 (what http_proxy names).
using System;
using System.Threading;

namespace StandInServers
{
    static class Program
    {
        static void Main()
        {
            new Thread(() => new SecomServer().Serve(17701)) { IsBackground = true }.Start();
            Console.WriteLine("SECOM stand-in on localhost:17701, download stand-in on localhost:18080");
            new DownloadServer().Serve(18080);
        }
    }
}
