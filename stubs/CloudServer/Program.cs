// Stand-in for the cloud server; see Server.cs.
using System;
using System.IO;
using System.Threading;

namespace CloudServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 9093;
            var server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), port);
            server.Start();
            Console.WriteLine("CloudServer: stand-in for the cloud server, at " + server.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
