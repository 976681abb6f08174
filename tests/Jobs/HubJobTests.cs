// J9, J64-J68, J79: the UI hub's windows (NGUICommUIController in UI_Comm, over HomeDesign), behind the
// licence check (JobRun.ToConfig). A test clicks the toolbar and window buttons as a user would.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh JobRun and reaches HomeDesign through ToHub. It then sends OnClick to
/// named scene objects as a user's clicks would, and checks Database statics, PlayerPrefs, the test
/// server's store and the URLs JobRun records.
/// </summary>
public class HubJobTests
{
    // Config, UI_Comm, then HomeDesign up to the notices that pop at the start (J12).
    static NGUICommUIController ToHub(JobRun run)
    {
        // ToConfig passes the licence check. The wait then lets the scenes run, for up to 4000
        // frames, until HomeDesign is loaded and the start-up notice flag is clear; a failure
        // message names the scene it stopped in.
        run.ToConfig();
        Assert.True(run.Until(() => Application.loadedLevelName == "HomeDesign" && !Database.isPopProclamation, 4000), "stopped in " + Application.loadedLevelName);
        run.Frames(2);
        // The hub controller is looked up only after two more frames have run in HomeDesign.
        return Object.FindObjectOfType<NGUICommUIController>();
    }

    static void Click(string path)
    {
        // GameObject.Find returns only active objects, so a button on a hidden window fails here
        // with its path instead of being clicked silently.
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, path + " is not shown");
        UICamera.Notify(go, "OnClick", null);
    }

    // As the log-in (J5) leaves it, which the licence check keeps a test from doing.
    static void SignIn(JobRun run)
    {
        Database.userInfo.userName = "designer";
        Database.userInfo.passworld = "secret";
        // The session is opened on the test server itself, so a later logout call carries an id
        // the server knows.
        Database.userInfo.jsessionid = run.Server.Sessions.Open("designer");
        Database.userInfo.isLogin = true;
    }

    [Fact]
    public void J9_LogOutEndsTheSessionAndSwapsTheButtons()
    {
        using (JobRun run = new JobRun())
        {
            List<string> sessions = new List<string>();
            // The logout handler is wrapped so each call's session id is recorded under a lock,
            // since calls may arrive on the server's thread. It still answers through
            // Startup.UserLogout, so the client gets the usual reply.
            run.Server.Register("diy3d_userLogout", delegate (Server.Call c)
            {
                lock (sessions) sessions.Add(c.SessionId);
                return Server.Startup.UserLogout(c);
            });
            NGUICommUIController hub = ToHub(run);
            SignIn(run);
            // Kept before the logout, which clears jsessionid.
            string session = Database.userInfo.jsessionid;

            Click("UI_Comm_Root/Topmenu/ExitLogin");
            // The toolbar's ExitLogin only opens a confirmation; its OK button is what logs out.
            Click("UI_Comm_Root/Message_ExitLogin/OK");

            // The logout finishes after the server replies, so the test waits for isLogin to drop
            // before checking anything.
            Assert.True(run.Until(() => !Database.userInfo.isLogin));
            // Exactly one logout call reached the server, with the session SignIn opened.
            Assert.Equal(new[] { session }, sessions.ToArray());
            Assert.Equal(new[] { "", "", "" }, new[] { Database.userInfo.userName, Database.userInfo.passworld, Database.userInfo.jsessionid });
            Assert.True(hub.loginButton.activeSelf);
            Assert.False(hub.exitLoginButton.activeSelf);
        }
    }

    [Fact]
    public void J64_ANoticeOpenedIsRememberedAsRead()
    {
        using (JobRun run = new JobRun())
        {
            NGUICommUIController hub = ToHub(run);
            Transform list = hub.ngui_SystemNotice.GetComponent<NGUISystemNoticeController>().listContainer.transform;
            // The notice rows are filled in after a server reply, so the test waits for both of
            // them.
            Assert.True(run.Until(() => list.childCount == 2));
            Assert.Equal(new[] { "公告_", "公告_" }, Icons(list));

            // a click on the second notice's title
            GameObject row = list.GetChild(1).gameObject;
            UILabel title = row.transform.Find("Title").GetComponent<UILabel>();
            Vector3[] c = title.worldCorners;
            // The row's click handler reads UICamera.lastHit. NGUI's worldCorners run bottom-left,
            // top-left, top-right, bottom-right, so this point lies 1% of the width right of the
            // title's left edge and a quarter of its height below its top.
            UICamera.lastHit = new RaycastHit { point = c[1] + (c[2] - c[1]) * 0.01f + (c[0] - c[1]) * 0.25f };
            UICamera.Notify(row, "OnClick", null);

            // Opening a notice opens its page on the test server, and no other URL is opened.
            Assert.Equal(new[] { run.Server.BaseUrl + "notice/notice_2.html" }, run.Urls.ToArray());
            Assert.Equal("2014-04-15 10:30:00", PlayerPrefs.GetString("readProclamationTime"));
            Mono.Data.Sqlite.SqliteDataReader read = Database.sqlite.db.ReadFullTable("T_Proclamation");
            Assert.True(read.Read());
            // T_Proclamation holds exactly one row, for the opened notice; the next Read returning
            // false proves the first notice was not stored.
            Assert.Equal(new object[] { "2", "新增家具目录", 1L, "2014-04-15 10:30:00" }, new[] { read.GetValue(0), read.GetValue(1), read.GetValue(2), read.GetString(3) });
            Assert.False(read.Read());

            // shown again: the opened notice is no longer new
            hub.OnCloseWindow();
            // Closing and reopening through the toolbar rebuilds the list from what was stored as
            // read.
            Click("UI_Comm_Root/Topmenu/SystemNotice");
            Assert.True(run.Until(() => list.childCount == 2));
            Assert.Equal(new[] { "公告_", "公告" }, Icons(list));
        }
    }

    static string[] Icons(Transform list)
    {
        List<string> icons = new List<string>();
        // Icon names come back in child order, which is the rows' order on screen.
        foreach (Transform row in list) icons.Add(row.Find("Icon").GetComponent<UISprite>().spriteName);
        return icons.ToArray();
    }

    [Fact]
    public void J65_FeedbackIsSentOnlyWithContentAndContact()
    {
        using (JobRun run = new JobRun())
        {
            NGUICommUIController hub = ToHub(run);
            Click("UI_Comm_Root/Topmenu/Feedback");
            Transform form = hub.ngui_feedback.transform;
            // Content of only spaces counts as empty, so this submit is refused with the message
            // checked below.
            form.Find("Content").GetComponent<UIInput>().value = "   ";
            form.Find("Name").GetComponent<UIInput>().value = "张三";
            form.Find("Contact").GetComponent<UIInput>().value = "13800000000";

            Click("UI_Comm_Root/Feedback/Submit");
            Assert.Equal("内容和联系方式不能为空!", hub.ngui_feedback.GetComponent<NGUIFeedbackController>().feedbackMsg);

            // The surrounding spaces are trimmed before sending, as the stored entry shows.
            form.Find("Content").GetComponent<UIInput>().value = " 墙体工具很好用 ";
            Click("UI_Comm_Root/Feedback/Submit");

            Assert.True(run.Until(() => hub.ngui_versatileMessage.activeSelf));
            Assert.Equal("提交成功！谢谢。", hub.v_message);
            LitJson.JsonData stored = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(run.Server.StoreDir, "feedback.json")));
            // A single stored entry shows the refused first submit never reached the server.
            Assert.Equal(1, stored.Count);
            Assert.Equal(new[] { "墙体工具很好用", "张三", "13800000000" }, new[] { (string)stored[0]["feedback"], (string)stored[0]["trueName"], (string)stored[0]["contact"] });
        }
    }

    [Fact]
    public void J66_AboutShowsTheMachineCodeVersionsAndServer()
    {
        using (JobRun run = new JobRun())
        {
            NGUICommUIController hub = ToHub(run);
            Click("UI_Comm_Root/Topmenu/About");
            run.Frames(2);

            NGUIAboutController about = hub.ngui_about.GetComponent<NGUIAboutController>();
            // The expected machine code is computed the same way from this machine's id, so the
            // check holds on any machine.
            Assert.Equal(new AutoUpdate.RegisterClass().CreateMachineCode(SystemInfo.Program.MachineId()), about.mCode.text);
            // the product versions of diy.exe (the Player) and Update/Update.exe
            Assert.Equal("4.5.1.151201", about.version_main.text);
            Assert.Equal("4.5.1.151101", about.version_help.text);
            Assert.Equal(run.Server.BaseUrl, about.server.text);
        }
    }

    [Fact]
    public void J67_SettingsAndExitNeedTheLoginPassword()
    {
        using (JobRun run = new JobRun())
        {
            NGUICommUIController hub = ToHub(run);
            SignIn(run);
            Click("UI_Comm_Root/Topmenu/SystemSet");
            NGUISystemSetController set = hub.ngui_systemSet.GetComponent<NGUISystemSetController>();
            // Both options are ticked before either password is tried, so the wrong password must
            // keep them from being applied.
            set.closeUsePassword.value = true;
            set.notEditRenderCamera.value = true;

            set.pass.value = "wrong";
            Click("UI_Comm_Root/SystemSet/OK");
            Assert.False(Database.closeUsePassword);

            // This is the password SignIn stored in Database.userInfo.
            set.pass.value = "secret";
            Click("UI_Comm_Root/SystemSet/OK");
            Assert.True(Database.closeUsePassword && Database.notEditRenderCamera && !Database.notSaveOpenFile);
            // The settings are saved to PlayerPrefs as the strings "True" and "False", one key per
            // option.
            Assert.Equal(new[] { "False", "True", "False", "True" }, new[] { PlayerPrefs.GetString("notSaveOpenFile"),
                PlayerPrefs.GetString("closeUsePassword"), PlayerPrefs.GetString("hideRenderCameraIcon"), PlayerPrefs.GetString("notEditRenderCamera") });
            Assert.False(hub.ngui_systemSet.activeSelf);

            // the toolbar's exit now does nothing; the settings' exit with the password asks to quit
            Click("UI_Comm_Root/Topmenu/Exit");
            // Once closeUsePassword is set, the toolbar's Exit shows no message at all.
            Assert.False(hub.ngui_versatileMessage.activeSelf);
            Click("UI_Comm_Root/Topmenu/SystemSet");
            set.pass.value = "secret";
            Click("UI_Comm_Root/SystemSet/Exit");
            Assert.True(hub.ngui_versatileMessage.activeSelf);
            // QuitApp is the state the message hands back when confirmed, so confirming it would
            // quit.
            Assert.Equal(NGUICommUIController.UIState.QuitApp, hub.v_returnState);
        }
    }

    [Fact]
    public void J68_HelpOpensItsPageAndQuitEndsAfterTheCountdown()
    {
        using (JobRun run = new JobRun())
        {
            NGUICommUIController hub = ToHub(run);
            Click("UI_Comm_Root/Topmenu/Help");
            Assert.Equal(new[] { "http://www.help.example/help/3d001.html" }, run.Urls.ToArray());

            Click("UI_Comm_Root/Topmenu/Exit");
            // Cancel dismisses the quit message; 400 frames without a quit show that no countdown
            // is left running.
            Click("UI_Comm_Root/VersatileMessage/Cancel");
            run.Frames(400);
            Assert.False(PlayerLoop.hasQuit);

            Click("UI_Comm_Root/Topmenu/Exit");
            // JobRun turns real time off, so Time.time advances a fixed step per frame, and the
            // countdown is measured in game time within the 400-frame bound.
            float asked = Time.time;
            Assert.True(run.Until(() => PlayerLoop.hasQuit, 400));
            Assert.True(hub.ngui_quitApp.activeSelf);
            Assert.InRange(Time.time - asked, 10.5f, 11.5f);
        }
    }

    [Fact]
    public void J79_AnErrorIsAppendedToTheLogFile()
    {
        using (JobRun run = new JobRun())
        {
            // The hub controller is not needed here, only the loaded HomeDesign scene.
            ToHub(run);
            // adding a storey logs an error (NGUIBuildController.Add)
            Click("UI_Design_Root/Toolbar/Build/Add");

            // "time::type::message::stack"
            Assert.Contains(File.ReadAllLines(run.File("log.txt")), l => l.Contains("::Error::XXXX::"));
        }
    }
}
