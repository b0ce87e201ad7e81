// Start of the server stand-in: Server.exe [--port N] listens on 127.0.0.1 (default 5080) until killed.
using System;
using System.Threading;

namespace HouseLayoutServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port" && !int.TryParse(args[i + 1], out port))
                {
                    Console.Error.WriteLine("usage: Server.exe [--port N]");
                    return 1;
                }
            }
            StandInServer server = new StandInServer();
            server.Start(port);
            Console.WriteLine("Server stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
