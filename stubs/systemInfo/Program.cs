// Stand-in for systemInfo.exe, the machine-id helper that ClientInit.CallSystemInfo starts (no arguments):
// it writes this machine's id as plain text to localInfo.dat beside its own exe and exits. ClientInit
// waits for that file (in its working directory, the folder of systemInfo.exe), reads it trimmed as the
// machine id and deletes it. The id is /etc/machine-id, else /var/lib/dbus/machine-id, else the host name.
using System;
using System.IO;

namespace SystemInfo
{
    public static class Program
    {
        static int Main()
        {
            string id = MachineId();
            string dat = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localInfo.dat");
            string tmp = dat + ".tmp";
            File.WriteAllText(tmp, id);     // written whole, then moved in place: the reader never sees half a file
            if (File.Exists(dat)) File.Delete(dat);
            File.Move(tmp, dat);
            return 0;
        }

        /// This machine's id, as written to localInfo.dat.
        public static string MachineId()
        {
            return Read("/etc/machine-id") ?? Read("/var/lib/dbus/machine-id") ?? Environment.MachineName;
        }

        static string Read(string path)
        {
            try
            {
                string s = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                return s.Length > 0 ? s : null;
            }
            catch (Exception) { return null; }
        }
    }
}
