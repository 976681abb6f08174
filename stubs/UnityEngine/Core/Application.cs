// Part of the stand-in for the Unity engine: Application. The host sets the paths, platform and
// names; LoadLevel and Quit take effect at the end of the frame (PlayerLoop); ExternalCall,
// ExternalEval and OpenURL are logged and handed to the host's hooks.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;
        internal static string loadedLevelNameValue = "";
        internal static int loadedLevelValue;
        static string m_dataPath;
        static string m_persistentDataPath;

        public static Action<string, object[]> onExternalCall;
        public static Action<string> onExternalEval;
        public static Action<string> onOpenURL;

        public static string dataPath
        {
            get
            {
                // Unity's dataPath is read-only; here the host may set it, and it defaults to a
                // Data folder under the application's base directory, with slashes for
                // backslashes.
                if (m_dataPath == null) m_dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data").Replace('\\', '/');
                return m_dataPath;
            }
            set { m_dataPath = value == null ? null : value.Replace('\\', '/'); }
        }

        public static string persistentDataPath
        {
            get { return m_persistentDataPath ?? dataPath + "/../persistent"; }
            set { m_persistentDataPath = value; }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static bool isWebPlayer
        {
            get { return platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.OSXWebPlayer; }
        }

        public static string absoluteURL { get; set; } = "";
        public static bool runInBackground { get; set; }
        public static string productName { get; set; } = "";
        public static string version { get; set; } = "";

        public static int loadedLevel
        {
            get { return loadedLevelValue; }
        }

        public static string loadedLevelName
        {
            get { return loadedLevelNameValue; }
        }

        public static void LoadLevel(string name)
        {
            PlayerLoop.RequestLoadLevel(name);
        }

        public static void Quit()
        {
            PlayerLoop.quitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        /// <summary>
        /// Unity hands this call to the JavaScript of the hosting web page; here it is only logged
        /// and passed to onExternalCall.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
            if (onExternalCall != null) onExternalCall(functionName, args);
        }

        public static void ExternalEval(string script)
        {
            Debug.Log("Application.ExternalEval " + script);
            if (onExternalEval != null) onExternalEval(script);
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            if (onOpenURL != null) onOpenURL(url);
        }
    }
}
