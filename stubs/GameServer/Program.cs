// The stand-in game server's command line: GameServer [--port N] [--version MAJOR.MINOR] [--scoring FILE]
using System;
using System.IO;
using System.Linq;

static class Program
{
    static void Main(string[] args)
    {
        int port = 7040;
        int[] version = global::Version.PROTOCOL_A;
        string scoring = Path.Combine(AppContext.BaseDirectory, "Resources", "PreInstalledData", "Scoring.bytes");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--version": version = args[i + 1].Split('.').Select(int.Parse).ToArray(); break;
                case "--scoring": scoring = args[i + 1]; break;
                default: Console.Error.WriteLine("Unknown option " + args[i]); return;
            }
        }
        GameServer server = new GameServer(port, version, scoring);
        server.Start();
        Console.WriteLine("Game server listening on 127.0.0.1:" + server.Port + ", protocol " + string.Join(".", version));
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }
}
