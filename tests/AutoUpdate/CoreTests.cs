using System;
using System.Collections.Generic;
using System.Diagnostics;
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

public class CoreIsRunningTests
{
    [Fact]
    public void AnotherInstanceIsOneOfThisNameInThisFolder()
    {
        // Copies of sleep under this program's name: one in another folder, then one in this folder.
        string name = Process.GetCurrentProcess().ProcessName;
        string folder = Path.Combine(Path.GetTempPath(), "ir" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(folder);
        string exe = Path.Combine(folder, name);
        File.Copy("/bin/sleep", exe);
        List<Process> started = new List<Process>();
        try
        {
            started.Add(Process.Start(new ProcessStartInfo(exe, "3") { UseShellExecute = false, WorkingDirectory = folder }));
            Thread.Sleep(300);
            Assert.False(Core.IsRunning());

            started.Add(Process.Start(new ProcessStartInfo(exe, "3") { UseShellExecute = false, WorkingDirectory = Environment.CurrentDirectory }));
            Thread.Sleep(300);
            Assert.True(Core.IsRunning());
        }
        finally
        {
            foreach (Process p in started)
            {
                p.Kill();
                p.Dispose();
            }
            Directory.Delete(folder, true);
        }
    }
}
