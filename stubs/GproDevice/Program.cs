// Stand-in for the stabiliser board (see Board.cs):
//   dotnet run --project stubs/GproDevice -- LINK [--version MAJOR.MINOR.BUILD] [--radio V1,...,V12] [--image FILE]
// The program's port name is LINK. Ctrl+C stops it.
using System;
using System.Linq;
using System.Threading;

namespace GproDevice
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0 || args.Length % 2 == 0)
            {
                Console.Error.WriteLine("usage: GproDevice LINK [--version MAJOR.MINOR.BUILD] [--radio V1,...,V12] [--image FILE]");
                return 2;
            }

            Board board = new Board();
            for (int i = 1; i < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--version":
                        board.Version = args[i + 1].Split('.').Select(byte.Parse).ToArray();
                        break;
                    case "--radio":
                        board.Radios = args[i + 1].Split(',').Select(ushort.Parse).ToArray();
                        break;
                    case "--image":
                        board.ImageFile = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            board.Start(args[0]);
            Console.WriteLine("board stand-in answering at " + args[0] + "; Ctrl+C stops it");
            stop.WaitOne();
            board.Stop();
            return 0;
        }
    }
}
