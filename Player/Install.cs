// The install layout of the program, as the scripts expect it around Application.dataPath:
//   <install>/systemInfo.exe      the machine-id helper (ClientInit: dataPath/../systemInfo.exe)
//   <install>/Update/Update.exe   the updater (ClientInit: dataPath/../Update/Update.exe)
//   <install>/diy_Data/           Application.dataPath (the data folder of the player "diy")
//   <install>/ClientDatabase.db3  SQLite, created by SQLiteManager in the parent of Update/
//   <install>/log.txt             errors written by NGUILogManager (dataPath/../log.txt)
//   <install>/diy_Data/output_log.txt   the player's log (every message, as Unity's player log)
//   <install>/diy_Data/persistent/      Application.persistentDataPath (PlayerPrefs.txt)
//   <install>/d:/                 the drive D: every plan snapshot is written to as d:/aaaa.png
//                                 (NGUICommUIController.GetSceneSnapshot); here a folder of the
//                                 working directory
// The Player's own build folder is such an install; Prepare(dir) lays out another folder with copies of
// the two helper programs.
using System;
using System.IO;

namespace Player
{
    public static class Install
    {
        public const string DataFolder = "diy_Data";

        /// The folder of Player.exe (the build output: systemInfo.exe and Update/Update.exe are there).
        public static string ProgramFolder
        {
            get { return Path.GetDirectoryName(typeof(Install).Assembly.Location); }
        }

        public static string DataPath(string install)
        {
            return Path.Combine(install, DataFolder).Replace('\\', '/');
        }

        /// Makes `install` an install folder (copies of systemInfo.exe and Update/Update.exe from the
        /// Player's folder when it is another folder, and the data folder) and points the engine at it:
        /// dataPath, persistentDataPath and the working directory. Returns the full install path.
        public static string Prepare(string install)
        {
            install = Path.GetFullPath(install ?? ProgramFolder).TrimEnd(Path.DirectorySeparatorChar);
            Directory.CreateDirectory(install);
            Directory.CreateDirectory(Path.Combine(install, "Update"));
            CopyIfOther("systemInfo.exe", install);
            CopyIfOther(Path.Combine("Update", "Update.exe"), install);
            string data = DataPath(install);
            Directory.CreateDirectory(data);
            UnityEngine.Application.dataPath = data;
            UnityEngine.Application.persistentDataPath = data + "/persistent";
            Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
            Environment.CurrentDirectory = install;
            Directory.CreateDirectory(Path.Combine(install, "d:"));
            return install;
        }

        static void CopyIfOther(string relative, string install)
        {
            string from = Path.Combine(ProgramFolder, relative);
            string to = Path.Combine(install, relative);
            if (string.Equals(Path.GetFullPath(from), Path.GetFullPath(to), StringComparison.Ordinal)) return;
            if (!File.Exists(from)) throw new FileNotFoundException("The Player's build lacks " + relative, from);
            File.Copy(from, to, true);
        }
    }
}
