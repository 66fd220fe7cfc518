// Stand-in for the game's main server (TCP): `dotnet run --project stubs/MainServer -- <port>`
// prints the port it listens on and serves until Enter or the end of stdin.
using System;

namespace MainServerStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            MainServer server = new MainServer(args.Length > 0 ? int.Parse(args[0]) : 0);
            server.Start();
            Console.WriteLine("Main server stand-in listening on 127.0.0.1:" + server.Port);
            Console.ReadLine();
            server.Stop();
        }
    }
}
