/*
 * Appends every error-level log message, with its time, type and stack trace, to log.txt one
 * folder above the data path, through a log callback registered on Awake and removed on OnDisable.
 */
using UnityEngine;

public class NGUILogManager : MonoBehaviour
{
    string path;

    void Awake()
    {
        Application.RegisterLogCallback(OnLog);
        // The file sits one folder above Application.dataPath.
        path = Application.dataPath + "/../log.txt";
    }

    void OnLog(string logString, string stackTrace, LogType type)
    {
        // Only LogType.Error is written; warnings, exceptions and asserts are ignored.
        if (type == LogType.Error)
        {
            SaveLog(logString, stackTrace, type);
        }
    }

    void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    void SaveLog(string logString, string stackTrace, LogType type)
    {
        System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Append);
        System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
        // Each entry is one line with its fields joined by "::".
        string context = System.DateTime.Now.ToLocalTime().ToString() + "::" + type.ToString() + "::" + logString + "::" + stackTrace;
        sw.WriteLine(context);
        sw.Close();
        fs.Close();
    }
}
