// Part of the small working replacement of the program's web service: Server.exe [port [store folder]].
// Serves on 127.0.0.1:port (default 8123; 0 picks a free port) until stopped (Ctrl+C).
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            WebService ws = new WebService();
            int port = 8123;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Server.exe [port [store folder]]");
                return 2;
            }
            if (args.Length > 1)
            {
                ws.StoreDir = args[1];
            }
            ws.Start(port);
            Console.WriteLine("Serving " + ws.JsonUrl + " (data " + ws.DataDir + ", store " + ws.StoreDir + ")");
            ManualResetEvent done = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object s, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                done.Set();
            };
            done.WaitOne();
            ws.Stop();
            return 0;
        }
    }
}
