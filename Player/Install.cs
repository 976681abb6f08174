// The install layout of the program, as the scripts expect it around Application.dataPath:
//   <install>/diy.exe             the main program: a player build names its executable after its data
//                                 folder; ClientInit reads its product version (dataPath/../diy.exe)
//   <install>/systemInfo.exe      the machine-id helper (ClientInit: dataPath/../systemInfo.exe)
//   <install>/Update/Update.exe   the updater (ClientInit: dataPath/../Update/Update.exe, its version too)
//   <install>/diy_Data/           Application.dataPath (the data folder of the player "diy")
//   <install>/ClientDatabase.db3  SQLite, created by SQLiteManager in the parent of Update/
//   <install>/log.txt             errors written by NGUILogManager (dataPath/../log.txt)
//   <install>/diy_Data/output_log.txt   the player's log (every message, as Unity's player log)
//   <install>/diy_Data/persistent/      Application.persistentDataPath (PlayerPrefs.txt)
//   <install>/d:/                 the drive D: every plan snapshot is written to as d:/aaaa.png
//                                 (NGUICommUIController.GetSceneSnapshot); here a folder of the
//                                 working directory
// The Player's own build folder is such an install; Prepare(dir) lays out another folder with copies of
// the two helper programs. Either way the main program is a copy of Player.exe under the player's name.
using System;
using System.IO;

namespace Player
{
    public static class Install
    {
        public const string PlayerName = "diy";
        public const string DataFolder = PlayerName + "_Data";
        public const string MainProgram = PlayerName + ".exe";

        /// The folder of Player.exe (the build output: systemInfo.exe and Update/Update.exe are there).
        public static string ProgramFolder
        {
            get { return Path.GetDirectoryName(typeof(Install).Assembly.Location); }
        }

        public static string DataPath(string install)
        {
            return Path.Combine(install, DataFolder).Replace('\\', '/');
        }

        /// Makes `install` an install folder (the main program, copies of systemInfo.exe and
        /// Update/Update.exe from the Player's folder when it is another folder, and the data folder) and
        /// points the engine at it:
        /// dataPath, persistentDataPath and the working directory. Returns the full install path.
        public static string Prepare(string install)
        {
            install = Path.GetFullPath(install ?? ProgramFolder).TrimEnd(Path.DirectorySeparatorChar);
            Directory.CreateDirectory(install);
            Directory.CreateDirectory(Path.Combine(install, "Update"));
            Copy(typeof(Install).Assembly.Location, Path.Combine(install, MainProgram));
            Copy(Path.Combine(ProgramFolder, "systemInfo.exe"), Path.Combine(install, "systemInfo.exe"));
            Copy(Path.Combine(ProgramFolder, "Update", "Update.exe"), Path.Combine(install, "Update", "Update.exe"));
            string data = DataPath(install);
            Directory.CreateDirectory(data);
            UnityEngine.Application.dataPath = data;
            UnityEngine.Application.persistentDataPath = data + "/persistent";
            Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
            Environment.CurrentDirectory = install;
            Directory.CreateDirectory(Path.Combine(install, "d:"));
            return install;
        }

        static void Copy(string from, string to)
        {
            if (string.Equals(Path.GetFullPath(from), Path.GetFullPath(to), StringComparison.Ordinal)) return;
            if (!File.Exists(from)) throw new FileNotFoundException("The Player's build lacks " + Path.GetFileName(from), from);
            File.Copy(from, to, true);
        }
    }
}
