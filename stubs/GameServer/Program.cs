// Stand-in for the game's backend server (stubs/GameServer): `dotnet run --project stubs/GameServer -- <port>`
// serves http://127.0.0.1:<port>/ until standard input closes or Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer <port>");
                return 2;
            }
            using var server = Server.Start(port);
            Console.WriteLine($"GameServer listening on http://127.0.0.1:{server.Port}/");
            using var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            new Thread(() =>
            {
                while (Console.In.Read() != -1)
                {
                }
                done.Set();
            }) { IsBackground = true }.Start();
            done.Wait();
            return 0;
        }
    }
}
