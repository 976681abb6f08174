/*
 * Checks StartupInfo's updater helpers. ParseArgs turns an argument array into key/value pairs,
 * and BackupDirectory and BackupFile copy real files inside a temporary folder. Each test builds
 * its own folder in the constructor, lays files out with Write, calls one StartupInfo method and
 * then reads the files back. Dispose deletes the folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AutoUpdate;
using Xunit;

public class StartupInfoTests : IDisposable
{
    /// <summary>
    /// This is a fresh temporary folder for a single test. xUnit builds a new instance for each
    /// test, so the constructor creates the folder and Dispose removes it along with everything
    /// under it.
    /// </summary>
    readonly string root;

    public StartupInfoTests()
    {
        root = Path.Combine(Path.GetTempPath(), "StartupInfoTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
    }

    public void Dispose()
    {
        Directory.Delete(root, true);
    }

    /// <summary>
    /// Writes text to a path relative to root, creating any missing folders first, and returns the
    /// full path so a test can pass it straight to a backup call.
    /// </summary>
    string Write(string relative, string text)
    {
        string path = Path.Combine(root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void ArgsListIsNullWithoutArguments()
    {
        // Element 0 is the program's own path. With no further arguments, ParseArgs gives null
        // rather than an empty dictionary.
        Assert.Null(StartupInfo.ParseArgs(new string[] { "diy.exe" }));
    }

    [Fact]
    public void ArgsListReadsKeyValueArguments()
    {
        // Only the first '=' splits the pair, so "a=b=c" gives key a and value b=c.
        Dictionary<string, string> args = StartupInfo.ParseArgs(new string[] { "diy.exe", "update=succeed", "a=b=c" });
        Assert.Equal("succeed", args["update"]);
        Assert.Equal("b=c", args["a"]);
    }

    [Fact]
    public void ArgsListKeepsOtherArgumentsOut()
    {
        // Player options ("-name", "-name value", "-name=value") are not updater arguments.
        Assert.Null(StartupInfo.ParseArgs(new string[] { "diy.exe", "-host", "http://127.0.0.1:8080", "-logFile=log.txt", "-batchmode" }));
    }

    [Fact]
    public void BackupDirectoryMakesAnExactCopy()
    {
        Write("Temps/Update_Data/level0", "new");
        Write("Temps/Update_Data/Managed/a.dll", "dll");
        Write("Update/Update_Data/old.txt", "old");

        // The destination already holds old.txt. Afterwards that file must be gone, so the backup
        // replaces the folder rather than merging into it, and the source folder stays where it
        // was.
        new StartupInfo().BackupDirectory(root + @"\Temps\Update_Data", root + @"\Update\Update_Data");

        string dst = Path.Combine(root, "Update", "Update_Data");
        Assert.Equal("new", File.ReadAllText(Path.Combine(dst, "level0")));
        Assert.Equal("dll", File.ReadAllText(Path.Combine(dst, "Managed", "a.dll")));
        Assert.False(File.Exists(Path.Combine(dst, "old.txt")));
        Assert.True(File.Exists(Path.Combine(root, "Temps", "Update_Data", "level0")));
    }

    [Fact]
    public void BackupFileOverwritesAndCreatesTheFolder()
    {
        string src = Write("Update/Update.exe", "v2");
        Write("Update/History/1_BAK/Update.exe", "v1");

        // The first call overwrites an existing v1 copy. The second targets 2_BAK, which does not
        // exist yet, so BackupFile must create the folder.
        new StartupInfo().BackupFile(src, root + @"\Update\History\1_BAK\Update.exe");
        new StartupInfo().BackupFile(src, root + @"\Update\History\2_BAK\Update.exe");

        Assert.Equal("v2", File.ReadAllText(Path.Combine(root, "Update", "History", "1_BAK", "Update.exe")));
        Assert.Equal("v2", File.ReadAllText(Path.Combine(root, "Update", "History", "2_BAK", "Update.exe")));
    }
}
