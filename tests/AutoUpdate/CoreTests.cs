using System;
using System.IO;
using System.Threading;
using AutoUpdate;
using Xunit;

public class CoreTests
{
    [Fact]
    public void IsRunningFindsAStartedProgramByItsName()
    {
        // A copy of sleep under a name nothing else uses; it ends by itself after a few seconds.
        string name = "ct" + Guid.NewGuid().ToString("N").Substring(0, 8);
        string folder = Path.Combine(Path.GetTempPath(), name);
        Directory.CreateDirectory(folder);
        try
        {
            string exe = Path.Combine(folder, name);
            File.Copy("/bin/sleep", exe);

            Assert.False(Core.IsRunning(@"C:\Update\" + name + ".exe"));
            Assert.True(Core.GotoEXE(exe, "3"));
            Thread.Sleep(300);
            Assert.True(Core.IsRunning(@"C:\Update\" + name + ".exe"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
