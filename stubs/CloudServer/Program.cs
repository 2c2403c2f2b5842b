// Stand-in for the Nextcloud server (and its valvatec server app), started by itself:
// CloudServer.exe <port> [dataFolder]; the data folder defaults to the shipped CloudServerData.
using System;
using System.Diagnostics;
using System.Threading;

namespace CloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: CloudServer.exe <port> [dataFolder]");
                return 2;
            }
            Trace.Listeners.Add(new ConsoleTraceListener());
            using (var server = new Server(args.Length > 1 ? args[1] : Server.DefaultDataFolder))
            {
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                server.Start(port);
                Console.WriteLine("CloudServer listening on " + server.BaseAddress);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
