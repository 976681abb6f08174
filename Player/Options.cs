// The Player's command line:
//   --host URL      the web service the program talks to (ClientInit.host); default http://127.0.0.1:8123,
//                   the web service replacement (stubs/Server) on this machine
//   --install DIR   the install folder to lay out and run in (default: the folder of Player.exe)
//   --log FILE      the Player's log (default <install>/diy_Data/output_log.txt; <install>/log.txt is the
//                   program's error log, NGUILogManager's)
//   --app T|W       the build variant: the first scene's NGUISeparationCustomer.AppType, "T" or "W" for the
//                   touch builds (scenes THomeDesign, T3dView, ...); default "", the desktop build
// Anything else is left to the program (ClientInit reads `key=value` arguments as its updater's).
using System;

namespace Player
{
    public class Options
    {
        public const string DefaultHost = "http://127.0.0.1:8123";

        public string Host = DefaultHost;
        public string Install;
        public string LogFile;
        public string AppType = "";

        public static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--host": o.Host = Value(args, ref i).TrimEnd('/'); break;
                    case "--install": o.Install = Value(args, ref i); break;
                    case "--log": o.LogFile = Value(args, ref i); break;
                    case "--app": o.AppType = Value(args, ref i); break;
                    case "--help":
                    case "-h":
                        throw new ArgumentException("usage: Player.exe [--host URL] [--install DIR] [--log FILE] [--app T|W]");
                }
            }
            return o;
        }

        static string Value(string[] args, ref int i)
        {
            if (i + 1 >= args.Length) throw new ArgumentException(args[i] + " needs a value");
            return args[++i];
        }
    }
}
