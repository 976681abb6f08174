// J3-J8: the "Update" scene's version checks and the licence gate (ClientInit). The gate's buttons
// are not in the repo (UI-unwired): a test calls the public handler as the missing button would.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Ionic.Zip;
using UnityEngine;
using Xunit;

public class GateJobTests
{
    /// <summary>
    /// These bytes become every package's Update.exe, so reading them back from disk proves that a
    /// package was unpacked over the installed updater.
    /// </summary>
    static readonly byte[] NewUpdater = Encoding.UTF8.GetBytes("the new updater");

    // An upgrade package as the server offers it: <upgrade>/<type>/<version>.zip, zipped with the
    // updater's password.
    static string Package(JobRun run, string type, string version = "4.5.2.160101")
    {
        // The type folder selects the program: the test offers "2" at the installed Update.exe
        // version and "1" at the installed diy.exe version.
        string dir = Path.Combine(run.Server.UpgradeDir, type);
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, version + ".zip");
        using (ZipFile zip = new ZipFile())
        {
            // The archive uses the client's own zipPassword, so the client can open it.
            zip.Password = AutoUpdate.Core.zipPassword;
            zip.AddEntry("Update.exe", NewUpdater);
            // version.txt carries the package version, which J3 reads back after installing.
            zip.AddEntry("Update_Data/Managed/version.txt", version);
            zip.Save(path);
        }
        return path;
    }

    static string Installed(JobRun run, string exe)
    {
        // Only the first 12 characters of ProductVersion are kept, the length of a form such as
        // "4.5.2.160101", so the value matches package names. Substring throws if the version is
        // shorter than that.
        return FileVersionInfo.GetVersionInfo(run.File(exe)).ProductVersion.Substring(0, 12);
    }

    [Fact]
    public void J3_OnlyANewerUpgraderIsDownloadedCheckedAndInstalled()
    {
        using (JobRun run = new JobRun())
        {
            // the installed versions offered again are not taken: the start goes on to the licence check
            Package(run, "2", Installed(run, "Update/Update.exe"));
            Package(run, "1", Installed(run, "diy.exe"));
            // version_help still equals the installed updater's version, which shows that an offer
            // of the same versions replaced nothing.
            run.ToRegister();
            Assert.Equal(Installed(run, "Update/Update.exe"), Database.version_help);

            // A package at the default 4.5.2.160101 is added, and reloading Update runs the
            // version check again, so the Upgrader screen appears.
            Package(run, "2");
            PlayerLoop.LoadLevelNow("Update");
            Assert.True(run.Until(() => JobRun.Shows("Upgrader")));

            // The handler is called directly, as the gate's button would call it.
            Object.FindObjectOfType<ClientInit>().OnClientUpgrade();

            Assert.True(run.Until(() => JobRun.Shows("Register")));
            // Three things must all have happened: the new bytes are on disk, version.txt is
            // unpacked beside them, and Database holds the new version.
            Assert.Equal(NewUpdater, File.ReadAllBytes(run.File("Update/Update.exe")));
            Assert.Equal("4.5.2.160101", File.ReadAllText(run.File("Update/Update_Data/Managed/version.txt")));
            Assert.Equal("4.5.2.160101", Database.version_help);
        }
    }

    [Fact]
    public void J3_PackageWhoseMd5DiffersIsNotInstalled()
    {
        using (JobRun run = new JobRun())
        {
            Package(run, "2");
            // The version reply is wrapped and only its md5 is replaced, so it no longer matches
            // the package's content.
            run.Server.Register("diy3d_queryClientVersion", delegate (Server.Call c)
            {
                LitJson.JsonData r = Server.Startup.QueryClientVersion(c);
                r["md5"] = "0123456789abcdef0123456789abcdef";
                return r;
            });
            // The updater's bytes are kept before the attempt, so the test can show afterwards
            // that they were left unchanged.
            byte[] before = File.ReadAllBytes(run.File("Update/Update.exe"));
            PlayerLoop.LoadLevelNow("Update");
            Assert.True(run.Until(() => JobRun.Shows("Upgrader")));

            Object.FindObjectOfType<ClientInit>().OnClientUpgrade();

            // After the logged error, nothing may have been unpacked: the updater is unchanged, no
            // Update_Data folder exists, and Upgrader is still the only client screen shown.
            Assert.True(run.Until(() => run.Logged("Error!")));
            Assert.Equal(before, File.ReadAllBytes(run.File("Update/Update.exe")));
            Assert.False(Directory.Exists(run.File("Update/Update_Data")));
            Assert.Equal(new[] { "Upgrader" }, JobRun.ClientScreens());
        }
    }

    [Fact]
    public void J4_MainUpdateIsHandedToTheUpdater()
    {
        using (JobRun run = new JobRun())
        {
            string zip = Package(run, "1");
            PlayerLoop.LoadLevelNow("Update");
            Assert.True(run.Until(() => JobRun.Shows("Update")));

            // OnMianUpdate is called as the gate's button would call it.
            Object.FindObjectOfType<ClientInit>().OnMianUpdate();

            string args = run.File("Update/Update.args.txt");
            // Update.exe appends one line: wait until it is whole
            Assert.True(run.Until(() => File.Exists(args) && File.ReadAllText(args).EndsWith("\n")));
            // VersionInfo.CreateParam: the package url and its time as yyMMddhhmmss (JSonManager.ParseUpgradeInfo)
            string expected = "-url" + run.Server.BaseUrl + "upgrade/1/4.5.2.160101.zip -time" + File.GetLastWriteTime(zip).ToString("yyMMddhhmmss");
            // Only the first line is compared. Because hh is the 12-hour hour, a package written
            // at 14:05:09 ends its time with 020509.
            Assert.Equal(expected, File.ReadAllLines(args)[0]);
        }
    }

    [Fact]
    public void J5_LoginIsRefusedBehindTheRegisterScreen()
    {
        using (JobRun run = new JobRun())
        {
            // Watch collects the forms posted under that trade id, so an empty list means no login
            // request was sent.
            List<Server.Form> logins = run.Watch("diy3d_clientLogin");
            ClientInit init = run.ToRegister();

            init.OnLogin("designer", "secret", true);
            run.Frames(60);

            // OnLogin acts on the Login screen only, which a refused licence never shows: no request,
            // no message, nothing stored
            Assert.Empty(logins);
            Assert.Equal("", init.msg);
            Assert.False(Database.userInfo.isLogin);
            Assert.False(PlayerPrefs.HasKey("Account"));
            Assert.Equal("Update", Application.loadedLevelName);
            Assert.Equal(new[] { "Register" }, JobRun.ClientScreens());
        }
    }

    [Fact]
    public void J6_RegisterWithAKeyIsRefusedWithItsMessage()
    {
        using (JobRun run = new JobRun())
        {
            List<Server.Form> registers = run.Watch("diy3d_clientRegister");
            ClientInit init = run.ToRegister();

            // The message arrives while no diy3d_clientRegister form was posted, so the key is
            // refused before any request is made.
            init.OnRegister("AAAA-BBBB-CCCC", "designer", "secret");
            run.Frames(60);

            Assert.Equal("注册码错误，请重新填写！", init.msg);
            Assert.Empty(registers);
            Assert.False(PlayerPrefs.HasKey("s_Code"));
            Assert.Equal("Update", Application.loadedLevelName);
            Assert.Equal(new[] { "Register" }, JobRun.ClientScreens());
        }
    }

    [Fact]
    public void J7_QuickRegistrationIsRefusedByTheServerWithItsMessage()
    {
        using (JobRun run = new JobRun())
        {
            List<Server.Form> registers = run.Watch("diy3d_newClientRegister");
            ClientInit init = run.ToRegister();

            // The refusal comes from the server, so the test waits for the message rather than
            // counting frames.
            init.OnAutoRegister("designer", "secret", "13800000000");

            Assert.True(run.Until(() => init.msg == Server.Startup.RegisterRefused));
            // The posted form carries the client's m_Code as machineCode and the mobile number as
            // given.
            Assert.Equal(init.m_Code, registers[0].Get("machineCode"));
            Assert.Equal("13800000000", registers[0].Get("mobileno"));
            // The extra frames let any late step run before the test checks that nothing was
            // stored and no login happened.
            run.Frames(60);
            Assert.False(PlayerPrefs.HasKey("s_Code"));
            Assert.False(Database.userInfo.isLogin);
            Assert.Equal("Update", Application.loadedLevelName);
            Assert.Equal(new[] { "Register" }, JobRun.ClientScreens());
        }
    }

    [Fact]
    public void J8_ResetSCodeClearsTheStoredLicenceAndShowsRegister()
    {
        using (JobRun run = new JobRun())
        {
            Package(run, "1");
            PlayerLoop.LoadLevelNow("Update");
            Assert.True(run.Until(() => JobRun.Shows("Update")));
            // Both keys are set after the Update screen shows, so only ResetSCode can be what
            // removes them.
            PlayerPrefs.SetString("s_Code", "AAAA-BBBB-CCCC");
            PlayerPrefs.SetString("Account", "designer");

            Object.FindObjectOfType<ClientInit>().ResetSCode();

            Assert.False(PlayerPrefs.HasKey("s_Code"));
            Assert.False(PlayerPrefs.HasKey("Account"));
            Assert.Equal(new[] { "Register" }, JobRun.ClientScreens());
        }
    }
}
