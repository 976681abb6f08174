// Stand-in for Update.exe, the separate updater program that ClientInit hands a main-program update to
// (AutoUpdate.Core.GotoEXE(.../Update/Update.exe, VersionInfo.CreateParam()), i.e. "-url<zip url> -time<updTime>").
// It updates nothing: it appends the arguments it was started with as one line to Update.args.txt beside
// its exe, prints them and exits.
using System;
using System.IO;

namespace Update
{
    static class Program
    {
        static int Main(string[] args)
        {
            string line = string.Join(" ", args);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update.args.txt"), line + Environment.NewLine);
            Console.WriteLine(line);
            return 0;
        }
    }
}
