// Stand-in for Update.exe, the separate updater program that ClientInit hands a main-program update to
// (AutoUpdate.Core.GotoEXE(.../Update/Update.exe, VersionInfo.CreateParam()), i.e. "-url<zip url> -time<updTime>").
// It updates nothing: it appends the arguments it was started with as one line to Update.args.txt beside
// its exe, prints them and exits. Its product version has the form ClientInit compares (the first 12
// characters of ProductVersion against the version an upgrade offers).
using System;
using System.IO;
using System.Reflection;

[assembly: AssemblyInformationalVersion("4.5.1.151101")]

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
