// The player's log: every message the scripts log (Debug, uncaught script exceptions), every call the
// program makes to its host page (Application.ExternalCall: the Player is the host, there is no page)
// and every URL it opens (Application.OpenURL: there is no browser) go to the log file, one line each
// (stack traces of errors and exceptions below them). The engine stand-in prints the same messages to
// the console. The file is not the program's own error log (NGUILogManager's dataPath/../log.txt).
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Player
{
    public sealed class PlayerLog : IDisposable
    {
        readonly StreamWriter writer;

        public string Path { get; private set; }

        public PlayerLog(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            writer = new StreamWriter(new FileStream(Path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), new UTF8Encoding(false));
            writer.AutoFlush = true;
            PlayerLoop.onLog = OnLog;
            UnityEngine.Application.onExternalCall = OnExternalCall;
            UnityEngine.Application.onOpenURL = OnOpenURL;
        }

        public void Write(string line)
        {
            lock (writer)
            {
                writer.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
            }
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            string text = type == LogType.Log ? condition : type + ": " + condition;
            if ((type == LogType.Error || type == LogType.Exception) && !string.IsNullOrEmpty(stackTrace))
                text += Environment.NewLine + stackTrace.TrimEnd();
            Write(text);
        }

        void OnExternalCall(string functionName, object[] args)
        {
            Write("host <- " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
        }

        void OnOpenURL(string url)
        {
            Write("host <- OpenURL " + url);
        }

        public void Dispose()
        {
            if (PlayerLoop.onLog == (Application.LogCallback)OnLog) PlayerLoop.onLog = null;
            UnityEngine.Application.onExternalCall = null;
            UnityEngine.Application.onOpenURL = null;
            lock (writer)
            {
                writer.Dispose();
            }
        }
    }
}
