// Stand-in for the game's match server process: runs GameServer on 127.0.0.1 at the port given (default 7777,
// Resources/config.json's multiplayer.server_port) until it is stopped.
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        var server = new Oblerio.GameServer();
        if (!server.Start(args.Length > 0 ? int.Parse(args[0]) : 7777))
            return 1;
        while (true)
        {
            server.Update();
            Thread.Sleep(5);
        }
    }
}
