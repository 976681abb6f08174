// Part of the small working replacement of the program's web service: upgrade packages offered by
// queryClientVersion. A package is <upgrade folder>/<type>/<version>.zip (type "1" main program, "2"
// updater; version as the client compares it with its ProductVersion's first 12 characters, e.g.
// 4.5.2.160101.zip), optionally with <version>.txt beside it giving the update text. The newest
// version (ordinal order) of a type is offered. The zip must use AutoUpdate.Core.zipPassword.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
    public class Upgrade
    {
        public string Type;
        public string Version;
        public string File;
        public string Md5;
        public DateTime Time;
        public string Desc;

        /// The newest package of a type in dir, or null.
        public static Upgrade Find(string dir, string type)
        {
            if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(type) || type.IndexOfAny(new[] { '/', '\\', '.' }) >= 0)
            {
                return null;
            }
            string folder = Path.Combine(dir, type);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string best = null;
            foreach (string f in Directory.GetFiles(folder, "*.zip"))
            {
                if (best == null || string.CompareOrdinal(Path.GetFileNameWithoutExtension(f), Path.GetFileNameWithoutExtension(best)) > 0)
                {
                    best = f;
                }
            }
            if (best == null)
            {
                return null;
            }
            Upgrade u = new Upgrade();
            u.Type = type;
            u.File = best;
            u.Version = Path.GetFileNameWithoutExtension(best);
            u.Md5 = Md5Hex(System.IO.File.ReadAllBytes(best));
            u.Time = System.IO.File.GetLastWriteTime(best);
            string txt = Path.ChangeExtension(best, ".txt");
            u.Desc = System.IO.File.Exists(txt) ? System.IO.File.ReadAllText(txt, Encoding.UTF8).Trim() : "A new version " + u.Version + " is available.";
            return u;
        }

        /// Path of the package under the server, e.g. "upgrade/2/4.5.2.160101.zip".
        public string UrlPath
        {
            get { return "upgrade/" + Type + "/" + Uri.EscapeDataString(Path.GetFileName(File)); }
        }

        public static string Md5Hex(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(bytes))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
