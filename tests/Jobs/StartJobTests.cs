// J1, J2: the launcher scene and the start of the "Update" scene, before the licence gate.
using System.IO;
using HomeTypeCore;
using UnityEngine;
using Xunit;

public class StartJobTests
{
    [Fact]
    public void J1_LauncherSizesThePlayerWindowToTheScreenAndLoadsUpdate()
    {
        using (JobRun run = new JobRun())
        using (Player.PlayerWindow window = new Player.PlayerWindow(Application.productName, 1024, 768))
        {
            window.Show();
            // Handles pending window messages so the shown window has processed them before the
            // first scene is loaded.
            System.Windows.Forms.Application.DoEvents();
            PlayerLoop.LoadLevelNow(Player.Scenes.Scenes.First);

            // Waits, with a limit of 10, for the launcher to hand over to the Update scene; the
            // assert fails if it never does.
            Assert.True(run.Until(() => Application.loadedLevelName == "Update", 10));
            System.Windows.Forms.Application.DoEvents();
            Core.RECT r = new Core.RECT();
            Core.GetWindowRect(Core.FindWindowHandle(Database.appName), ref r);
            // With a 1920×1080 primary screen the expected rectangle is (-3, -26, 1923, 1083).
            System.Drawing.Rectangle screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // AdjustWindow: the title bar and borders outside the screen, the client area on it
            Assert.Equal(new[] { -3, -26, screen.Width + 3, screen.Height + 3 }, new[] { r.Left, r.Top, r.Right, r.Bottom });
        }
    }

    [Fact]
    public void J2_MachineIdIsReadAndAStoredLicenceIsRefused()
    {
        using (JobRun run = new JobRun())
        {
            // A licence code is stored before the run starts, so the checks below show it was
            // removed, not merely never set.
            PlayerPrefs.SetString("s_Code", "AAAA-BBBB-CCCC");
            ClientInit init = run.ToRegister();

            // The machine code must equal the one RegisterClass derives from this machine's id.
            Assert.Equal(new AutoUpdate.RegisterClass().CreateMachineCode(SystemInfo.Program.MachineId()), Database.userInfo.mCode);
            Assert.False(PlayerPrefs.HasKey("s_Code"));
            Assert.True(string.IsNullOrEmpty(Database.userInfo.sCode));
            Assert.False(File.Exists(run.File("localInfo.dat")));
            Assert.True(File.Exists(run.File("ClientDatabase.db3")));
            // Register must be the only client screen shown.
            Assert.Equal(new[] { "Register" }, JobRun.ClientScreens());
        }
    }
}
