// A plain stand-in for the time service and the game's server, which can't be had here.
// Runs the Server on 127.0.0.1 until Ctrl+C or the process is ended.
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8118;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: StandInServer [port]   (0 picks a free port)");
                return 2;
            }
            using (Server server = new Server(port))
            {
                server.Start();
                Console.WriteLine("stand-in server on 127.0.0.1:" + server.Port
                    + " (set http_proxy=http://127.0.0.1:" + server.Port + ")");
                ManualResetEvent done = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                done.WaitOne();
            }
            return 0;
        }
    }
}
