// Stand-in for the market-data API server (the Talvelix API web service), which cannot be had here.
// Console start: TalvelixApiServer.exe <port> [dataDir]; listens on 127.0.0.1 and localhost.
using System;
using System.IO;
using System.Threading;

namespace TalvelixApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: TalvelixApiServer.exe <port> [dataDir]");
                return 2;
            }
            string dataDir = args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

            ApiServer server = new ApiServer();
            server.Start(port, dataDir);
            Console.WriteLine("API server stand-in listening on http://127.0.0.1:{0}/TalvelixApi/ (data: {1})", port, dataDir);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
