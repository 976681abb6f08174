// Small working replacement of the updater library (AutoUpdate): the updater's folders, the command-line
// arguments the program was started with, and the copy steps of an upgrade.
// The library works for the updater: its own folder (selfDir, DirPos.AppCurrent) is the folder of
// ReturnPath (.../Update/Update.exe), and the folder above it (DirPos.AppParent) holds the main program
// and ClientDatabase.db3. Without a ReturnPath it is the folder of the running program.
using System;
using System.Collections.Generic;
using System.IO;

namespace AutoUpdate
{
    public class StartupInfo
    {
        //升级程序 Update.exe 的路径
        public string ReturnPath;

        //启动参数 key=value; 没有参数时为 null
        public Dictionary<string, string> ArgsList;

        public StartupInfo()
        {
            ArgsList = ParseArgs(Environment.GetCommandLineArgs());
        }

        //升级程序所在目录
        public DirectoryInfo selfDir
        {
            get
            {
                if (string.IsNullOrEmpty(ReturnPath))
                {
                    return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                }
                return new DirectoryInfo(Path.GetDirectoryName(Path.GetFullPath(LocalPath.Of(ReturnPath))));
            }
        }

        //args[0] 是程序本身; 其余形如 key=value 的参数进入 ArgsList, 以 '-' 开头的是播放器自己的选项
        internal static Dictionary<string, string> ParseArgs(string[] args)
        {
            Dictionary<string, string> list = null;
            for (int i = 1; args != null && i < args.Length; i++)
            {
                string arg = args[i];
                int eq = arg.IndexOf('=');
                if (arg.StartsWith("-", StringComparison.Ordinal) || eq <= 0) continue;
                if (list == null) list = new Dictionary<string, string>();
                list[arg.Substring(0, eq).Trim()] = arg.Substring(eq + 1).Trim();
            }
            return list;
        }

        //创建并返回目录 (sub 为空时返回该目录本身)
        public string SetDirectory(DirPos pos, string sub)
        {
            DirectoryInfo dir = pos == DirPos.AppParent ? selfDir.Parent : selfDir;
            string path = dir.FullName;
            if (!string.IsNullOrEmpty(sub))
            {
                path = Path.Combine(path, LocalPath.Of(sub).Trim(Path.DirectorySeparatorChar));
            }
            Directory.CreateDirectory(path);
            return path.TrimEnd(Path.DirectorySeparatorChar);
        }

        //清空目录中的文件和子目录, 目录本身保留
        public void ClearDirectory(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(LocalPath.Of(path));
            if (!dir.Exists)
            {
                dir.Create();
                return;
            }
            foreach (FileInfo file in dir.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (DirectoryInfo sub in dir.GetDirectories())
            {
                sub.Delete(true);
            }
        }

        //检查解压出的新版本是否完整: 程序文件和数据目录都在
        public bool Check(string exe, string dataDir)
        {
            return File.Exists(LocalPath.Of(exe)) && Directory.Exists(LocalPath.Of(dataDir));
        }

        //把目录 src 复制为 dst: 完成后 dst 与 src 内容相同 (dst 原有内容先删除); src 不存在时什么也不做
        public void BackupDirectory(string src, string dst)
        {
            string from = Path.GetFullPath(LocalPath.Of(src)).TrimEnd(Path.DirectorySeparatorChar);
            string to = Path.GetFullPath(LocalPath.Of(dst)).TrimEnd(Path.DirectorySeparatorChar);
            if (!Directory.Exists(from) || string.Equals(from, to, StringComparison.OrdinalIgnoreCase)) return;
            if (to.StartsWith(from + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Cannot back up " + from + " into itself: " + to);
            }

            string[] dirs = Directory.GetDirectories(from, "*", SearchOption.AllDirectories);
            string[] files = Directory.GetFiles(from, "*", SearchOption.AllDirectories);
            if (Directory.Exists(to)) Directory.Delete(to, true);
            Directory.CreateDirectory(to);
            foreach (string d in dirs)
            {
                Directory.CreateDirectory(to + d.Substring(from.Length));
            }
            foreach (string f in files)
            {
                File.Copy(f, to + f.Substring(from.Length), true);
            }
        }

        //复制文件 src 到 dst (覆盖, 并创建 dst 所在目录); src 不存在时什么也不做
        public void BackupFile(string src, string dst)
        {
            string from = LocalPath.Of(src);
            string to = LocalPath.Of(dst);
            if (!File.Exists(from)) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(to));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.Copy(from, to, true);
        }
    }
}
