// Plain stand-in for the game's servers: the command line (dotnet run --project stubs/GameServer -- --data <dir> --port <n>).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    internal static class Program
    {
        const string Usage = "usage: GameServer [--data <dir>[:<dir>...]] [--port <n>]  (defaults: stubs/GameServer/data, 8090; an earlier folder's file wins)";

        static int Main(string[] args)
        {
            string dataDir = null;
            int port = 8090;
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if ((arg == "--data" || arg == "--port") && i + 1 >= args.Length)
                {
                    Console.Error.WriteLine(arg + " needs a value\n" + Usage);
                    return 2;
                }
                if (arg == "--data") dataDir = args[++i];
                else if (arg == "--port")
                {
                    if (!int.TryParse(args[++i], out port) || port < 0 || port > 65535)
                    {
                        Console.Error.WriteLine("bad port: " + args[i] + "\n" + Usage);
                        return 2;
                    }
                }
                else if (arg == "--help" || arg == "-h")
                {
                    Console.WriteLine(Usage);
                    return 0;
                }
                else
                {
                    Console.Error.WriteLine("unknown argument: " + arg + "\n" + Usage);
                    return 2;
                }
            }
            dataDir = dataDir ?? StandInServer.DefaultDataDir();

            // The chat part listens on the port the login data names.
            Running running = StandInServer.Start(dataDir, port, StandInServer.ChatPortOf(dataDir));
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + running.Port + " (data " + running.DataDir + ")"
                + (running.ChatPort < 0 ? "" : ", chat on 127.0.0.1:" + running.ChatPort));

            using (var stop = new ManualResetEventSlim(false))
            {
                Action<PosixSignalContext> onSignal = context =>
                {
                    context.Cancel = true;
                    stop.Set();
                };
                using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
                using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
                using (PosixSignalRegistration.Create(PosixSignal.SIGQUIT, onSignal))
                {
                    stop.Wait();
                }
            }
            running.Stop();
            return 0;
        }
    }
}
