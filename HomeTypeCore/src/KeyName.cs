/*
 * Key names of the load commands; each value equals its name.
 */
namespace HomeTypeCore
{
    /// <summary>
    /// Fixed key strings shared by writers and readers of load commands; renaming a field does not
    /// change its string, so the key spelling (including dirction) must stay as is.
    /// </summary>
    public static class KeyName
    {
        public const string command = "command";
        public const string BatchLoad = "BatchLoad";
        public const string content = "content";
        public const string url = "url";
        public const string submat = "submat";
        public const string position = "position";
        public const string rotation = "rotation";
        public const string scale = "scale";
        public const string atBuildLayer = "atBuildLayer";
        public const string adhere = "adhere";
        public const string dirction = "dirction";
        public const string lpmd5 = "lpmd5";
    }
}
