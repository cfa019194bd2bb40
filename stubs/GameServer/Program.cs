// Stand-in for the game's match server process: runs GameServer on 127.0.0.1 at the port given (default 7777,
// Resources/config.json's multiplayer.server_port) until Ctrl-C (SIGINT) or kill (SIGTERM), and takes the
// operator's commands on standard input, one a line (GameServer.Command).
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        var server = new Oblerio.GameServer();
        if (!server.Start(args.Length > 0 ? int.Parse(args[0]) : 7777))
            return 1;
        // Main returns, and the transport's exit hook tells the clients.
        bool stop = false;
        using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop = true; });
        using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop = true; });
        var lines = new ConcurrentQueue<string>();
        new Thread(() => { string line; while ((line = System.Console.ReadLine()) != null) lines.Enqueue(line); }) { IsBackground = true }.Start();
        while (!stop)
        {
            while (lines.TryDequeue(out string line))
                server.Command(line);
            server.Update();
            Thread.Sleep(5);
        }
        return 0;
    }
}
