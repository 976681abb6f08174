// The set-up the job tests share: a fresh install folder in a temp dir laid out by the Player
// (PlayerSetup.Prepare), a fresh scene (PlayerLoop.Reset), the web service replacement in-process on a
// free loopback port with a fresh store and upgrade folder, ClientInit.host pointed at it, the calls to
// the host page and the URLs opened, and run-until helpers with bounded frame counts. Dispose stops and removes it all.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public sealed class JobRun : IDisposable
{
    public readonly string Temp;
    public readonly string Install;
    public readonly Server.WebService Server;
    /// Every Application.ExternalCall as "function(arg, ...)".
    public readonly List<string> HostCalls = new List<string>();
    /// Every URL the program opened (Application.OpenURL).
    public readonly List<string> Urls = new List<string>();
    /// Every message the scripts logged.
    public readonly List<string> Log = new List<string>();
    readonly string oldDirectory;
    /// The build variant (NGUISeparationCustomer.AppType): "" desktop, "T" or "W" touch.
    readonly string appType;
    Player.PlayerWindow window;

    public JobRun(string appType = "")
    {
        this.appType = appType;
        oldDirectory = Environment.CurrentDirectory;
        Temp = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(Temp);
        PlayerLoop.Reset();
        PhotonLobby.Reset();
        PlayerLoop.realTime = false;
        // A window an earlier test left open leaves this flag of the program's statics set (the views
        // then take no input).
        Database.isScreenWindowPop = false;
        Server = new Server.WebService();
        Server.StoreDir = Path.Combine(Temp, "store");
        Server.UpgradeDir = Path.Combine(Temp, "upgrade");
        try
        {
            Server.Start(0);
            Install = Player.PlayerSetup.Prepare(new Player.Options { Host = Server.BaseUrl.TrimEnd('/'), Install = Path.Combine(Temp, "install"), AppType = appType });
        }
        catch
        {
            Dispose();
            throw;
        }
        Application.onExternalCall = delegate (string f, object[] args) { HostCalls.Add(f + "(" + string.Join(", ", args) + ")"); };
        Application.onOpenURL = Urls.Add;
        PlayerLoop.onLog = delegate (string message, string stack, LogType type) { lock (Log) Log.Add(message); };
    }

    /// Steps frames until cond holds (false after maxFrames). Each frame gives the network and the
    /// helper programs a little real time; game time goes on by PlayerLoop.frameStep.
    public bool Until(Func<bool> cond, int maxFrames = 2500)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (cond()) return true;
            if (PlayerLoop.hasQuit) return false;
            PlayerLoop.Step();
            Thread.Sleep(2);
        }
        return cond();
    }

    /// Runs `frames` more frames (with the same real-time pauses).
    public void Frames(int frames)
    {
        Until(() => false, frames);
    }

    /// The "Update" scene (ClientInit) up to the Register screen, where the licence check leaves it. A
    /// touch build starts from the launcher, in the player window it sizes, as the Player does.
    public ClientInit ToRegister()
    {
        if (appType == "")
        {
            PlayerLoop.LoadLevelNow("Update");
        }
        else
        {
            window = new Player.PlayerWindow(Application.productName, 1024, 768);
            window.Show();
            System.Windows.Forms.Application.DoEvents();
            PlayerLoop.LoadLevelNow(Player.Scenes.Scenes.First);
        }
        Assert(Until(() => Shows("Register")), "the Register screen never showed: " + string.Join(", ", Player.ScreenWatch.Showing()));
        return UnityEngine.Object.FindObjectOfType<ClientInit>();
    }

    /// Behind the licence check: Update up to Register, then "Config" loaded as a passed check would.
    public Config ToConfig()
    {
        ToRegister();
        PlayerLoop.LoadLevelNow(appType + "Config");
        return UnityEngine.Object.FindObjectOfType<Config>();
    }

    /// The plan editor as a user meets it: behind the licence check UI_Comm loads "HomeDesign", and the
    /// start-up notice it pops is closed with its close button.
    public CameraDesignController ToPlan()
    {
        ToConfig();
        Assert(Until(() => Application.loadedLevelName == "HomeDesign" && Database.isScreenWindowPop, 4000), "no plan editor: " + Application.loadedLevelName);
        UnityEngine.Object.FindObjectOfType<NGUICommUIController>().OnCloseWindow();
        Frames(1);
        return GameObject.Find("CameraDesign").GetComponent<CameraDesignController>();
    }

    /// The mouse over a point of the plan, as the plan camera shows it.
    public void MouseAt(Vector3 world)
    {
        Input.mousePosition = GameObject.Find("CameraDesign").camera.WorldToScreenPoint(world);
        Frames(1);
    }

    /// A press of `button` at `from`, a move to `to` and the release there, a frame each.
    public void Drag(Vector3 from, Vector3 to, int button = 0)
    {
        MouseAt(from);
        Input.SetMouseButton(button, true);
        Frames(1);
        MouseAt(to);
        if (from != to) Frames(8);
        Input.SetMouseButton(button, false);
        Frames(1);
    }

    /// Clicks of `button` at points of the plan, one after another.
    public void Click(int button, params Vector3[] world)
    {
        foreach (Vector3 p in world) Drag(p, p, button);
    }

    /// A click on the named button of the scene.
    public static void Press(string button)
    {
        UICamera.Notify(GameObject.Find(button), "OnClick", null);
    }

    /// The active screens among ClientInit's (Empty, Update, Login, ... Timeout).
    public static string[] ClientScreens()
    {
        return Player.ScreenWatch.Showing().FindAll(s => Array.IndexOf(Player.Scenes.UpdateScene.Screens, s) >= 0).ToArray();
    }

    public static bool Shows(string screen)
    {
        return Player.ScreenWatch.Showing().Contains(screen);
    }

    /// True once a logged message starts with `start`.
    public bool Logged(string start)
    {
        lock (Log) return Log.Exists(m => m.StartsWith(start, StringComparison.Ordinal));
    }

    /// Counts the calls of a tradeId that reach the server (and answers them as before); the forms in
    /// the list it returns.
    public List<global::Server.Form> Watch(string tradeId)
    {
        List<global::Server.Form> calls = new List<global::Server.Form>();
        Func<global::Server.Call, LitJson.JsonData> before;
        global::Server.Trades.Table().TryGetValue(tradeId, out before);
        Server.Register(tradeId, delegate (global::Server.Call c)
        {
            lock (calls) calls.Add(c.Form);
            return before(c);
        });
        return calls;
    }

    /// A file of the install folder.
    public string File(string relative)
    {
        return Path.Combine(Install, relative);
    }

    static void Assert(bool ok, string message)
    {
        if (!ok) throw new Xunit.Sdk.XunitException(message);
    }

    public void Dispose()
    {
        Server.Stop();
        PlayerLoop.Reset();
        if (window != null) window.Dispose();
        // A fresh start is a desktop one until a launcher says otherwise.
        Database.isTouch = null;
        TouchScript.TouchManager.Instance.Reset();
        PhotonLobby.Reset();
        Application.onExternalCall = null;
        Application.onOpenURL = null;
        PlayerLoop.onLog = null;
        Environment.CurrentDirectory = oldDirectory;
        for (int tries = 0; tries < 5 && Directory.Exists(Temp); tries++)
        {
            try
            {
                Directory.Delete(Temp, true);
            }
            catch (IOException)
            {
                // a helper program of the test may still be writing its file
                Thread.Sleep(100);
            }
        }
    }
}
