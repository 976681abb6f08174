// Small working replacement of the updater library (AutoUpdate): the two folders StartupInfo.SetDirectory
// works in.
namespace AutoUpdate
{
    public enum DirPos
    {
        AppParent,      //应用程序父目录 (the folder above the updater: diy.exe, ClientDatabase.db3)
        AppCurrent      //应用程序当前目录 (the updater's own folder: Update.exe, Update_Data)
    }
}
