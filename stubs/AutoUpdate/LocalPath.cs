// Small working replacement of the updater library (AutoUpdate): the callers write Windows paths
// ("...\Update.exe"); on a system whose separator is '/' the backslashes are turned into it, as Windows
// would read them.
using System.IO;

namespace AutoUpdate
{
    internal static class LocalPath
    {
        public static string Of(string path)
        {
            if (path == null || Path.DirectorySeparatorChar == '\\') return path;
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
