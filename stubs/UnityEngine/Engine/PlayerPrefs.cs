// Part of the stand-in for the Unity engine: PlayerPrefs, kept in the text file
// <Application.persistentDataPath>/PlayerPrefs.txt. The file is read when first needed (and again when
// persistentDataPath changes); every change is written through at once, so nothing waits for a quit.
// A line is "<s|i|f><TAB><key><TAB><value>" with \\, \t, \n and \r escaped in key and value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedFrom;

        private PlayerPrefs()
        {
        }

        /// The file the preferences live in.
        internal static string FilePath
        {
            // Unity keeps preferences in a platform store, such as the registry on Windows or a
            // plist on macOS. This stub keeps them in a plain text file, whose location follows
            // whatever persistentDataPath reports when each call is made.
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values()
        {
            string path = FilePath;
            if (s_Values != null && s_LoadedFrom == path)
                return s_Values;
            Dictionary<string, object> values = new Dictionary<string, object>();
            try
            {
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3)
                            continue;
                        string key = Unescape(parts[1]);
                        string value = Unescape(parts[2]);
                        if (parts[0] == "i")
                        {
                            int i;
                            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                                values[key] = i;
                        }
                        else if (parts[0] == "f")
                        {
                            float f;
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                                values[key] = f;
                        }
                        else if (parts[0] == "s")
                            values[key] = value;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            s_Values = values;
            s_LoadedFrom = path;
            return values;
        }

        private static void Write()
        {
            string path = FilePath;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in s_Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
                    : pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                string tmp = path + ".tmp";
                File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(tmp, path);
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not write " + path + ": " + e.Message);
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
                return s;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private static void Set(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            lock (s_Lock)
            {
                Values()[key] = value;
                Write();
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            if (key == null)
                return defaultValue;
            lock (s_Lock)
            {
                object v;
                if (Values().TryGetValue(key, out v) && v is T)
                    return (T)v;
                return defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static string GetString(string key)
        {
            return Get(key, "");
        }

        public static bool HasKey(string key)
        {
            if (key == null)
                return false;
            lock (s_Lock)
            {
                return Values().ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            if (key == null)
                return;
            lock (s_Lock)
            {
                if (Values().Remove(key))
                    Write();
            }
        }

        /// Everything is already written; kept for the scripts that call it.
        public static void Save()
        {
            lock (s_Lock)
            {
                Values();
                Write();
            }
        }
    }
}
