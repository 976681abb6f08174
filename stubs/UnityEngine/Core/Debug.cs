// Part of the stand-in for the Unity engine: Debug, logging to the console, to the callback registered
// with Application.RegisterLogCallback and to PlayerLoop.onLog; drawing calls do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, null, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, null, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, null, LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            Write(message, context, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            string text = exception.GetType().FullName + ": " + exception.Message;
            Emit(text, exception.StackTrace ?? "", LogType.Exception);
        }

        /// <summary>
        /// The context argument is ignored here, whereas Unity uses it to link the console entry to
        /// that object.
        /// </summary>
        static void Write(object message, Object context, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, true).ToString();
            Emit(text, stack, type);
        }

        static void Emit(string text, string stack, LogType type)
        {
            if (PlayerLoop.logToConsole)
            {
                if (type == LogType.Log) Console.WriteLine(text);
                else Console.WriteLine("[" + type + "] " + text + (type == LogType.Exception ? "\n" + stack : ""));
            }
            Application.LogCallback cb = Application.logCallback;
            Application.LogCallback hook = PlayerLoop.onLog;
            try
            {
                if (cb != null) cb(text, stack, type);
                if (hook != null) hook(text, stack, type);
            }
            catch (Exception e)
            {
                Console.WriteLine("[Exception in log callback] " + e);
            }
        }
    }
}
