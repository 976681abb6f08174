// Small working replacement of the updater library (AutoUpdate): finds running copies of a program and
// starts the updater. Under Mono a managed program shows as "mono"/"mono-sgen" to other processes, so
// its name is read from the assembly path on its command line (/proc/<id>/cmdline). Another instance of
// this program is one of the same name running in the same folder (working directory, the install
// folder): a host such as the test runner carries one name for every program it runs.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace AutoUpdate
{
    public static class Core
    {
        //升级包(zip)的解压密码; 服务端替身用同一个值加密升级包
        public static string zipPassword = "home-update";

        //本程序是否已有另一个实例在运行 (同名, 同一工作目录)
        public static bool IsRunning()
        {
            Process self = Process.GetCurrentProcess();
            return CountRunning(self.ProcessName, self.Id, WorkingDirectory(self.Id)) > 0;
        }

        //指定的程序(按进程名)是否在运行
        public static bool IsRunning(string exePath)
        {
            if (string.IsNullOrEmpty(exePath)) return false;
            string name = Path.GetFileNameWithoutExtension(LocalPath.Of(exePath));
            return CountRunning(name, Process.GetCurrentProcess().Id, null) > 0;
        }

        //启动指定程序, 失败时返回 false
        public static bool GotoEXE(string exe, string args)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(LocalPath.Of(exe), args);
                psi.UseShellExecute = false;
                psi.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(psi.FileName));
                Process.Start(psi);
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GotoEXE " + exe + ": " + e.Message);
                return false;
            }
        }

        static int CountRunning(string name, int exceptId, string folder)
        {
            int count = 0;
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    if (p.Id != exceptId && string.Equals(ProgramName(p), name, StringComparison.OrdinalIgnoreCase)
                        && (folder == null || folder == WorkingDirectory(p.Id)))
                    {
                        count++;
                    }
                }
                catch
                {
                    //进程已退出或无权读取
                }
                finally
                {
                    p.Dispose();
                }
            }
            return count;
        }

        [DllImport("libc")]
        static extern int readlink(string path, byte[] buffer, int size);

        static string WorkingDirectory(int id)
        {
            byte[] buffer = new byte[4096];
            int n = readlink("/proc/" + id + "/cwd", buffer, buffer.Length);
            return n > 0 ? Encoding.UTF8.GetString(buffer, 0, n) : "";
        }

        static string ProgramName(Process p)
        {
            string name = p.ProcessName;
            string cmdline = "/proc/" + p.Id + "/cmdline";
            if (!name.StartsWith("mono", StringComparison.Ordinal) || !File.Exists(cmdline)) return name;

            string[] parts = File.ReadAllText(cmdline).Split('\0');
            for (int i = 1; i < parts.Length; i++)
            {
                if (parts[i].Length == 0 || parts[i].StartsWith("-", StringComparison.Ordinal)) continue;
                return Path.GetFileNameWithoutExtension(parts[i]);
            }
            return name;
        }
    }
}
