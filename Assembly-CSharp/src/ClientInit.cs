/*
 * Drives the client's startup screen as a small state machine. Awake starts an external helper
 * that writes a system id to a file, and CheckDatFile polls for that file before Awake__ derives
 * the machine code, reads installed versions and config paths, and asks the server first about the
 * updater (type 2) and then about the main client (type 1). Each reply either shows an upgrade
 * prompt or moves on, ending at the Login or Register screen. Screens are switched through
 * ChangeState, while the state field alone decides which button handler accepts input. A
 * successful login or registration fills Database.userInfo, checks the client config and loads the
 * "<isTouch>Config" scene.
 */
using AutoUpdate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Diy3DPlugIn.SignalMessage;
using HomeTypeCore;
using EngineRoom;
using Debug = UnityEngine.Debug;

//用于版本检测是否加载所有配置数据文件，如果没有加载所有配置数据文件，则会提示进行下载。
public class ClientInit : MonoBehaviour
{
    /// <summary>
    /// Three alternative image sets; ModifyTextureByCompanyName leaves exactly one set active
    /// according to Database.companyName, and does nothing unless all three arrays are assigned.
    /// </summary>
    public GameObject[] defaultImages = null;
    public GameObject[] gtImages      = null;
    public GameObject[] elbeviaImages     = null;

    /// <summary>
    /// Background objects passed in Start to the matching NGUISeparationCustomer.Change calls.
    /// </summary>
    public GameObject loginBg         = null;
    public GameObject registerBg      = null;
    public GameObject timeoutBg       = null;
    public GameObject exitButtonBg    = null;
    public GameObject nguiObject      = null;

    /// <summary>
    /// Full width of the progress bar in pixels during a download; Awake__ replaces it with
    /// progressBg's width when progressBg is set, and Update scales it by the download progress.
    /// </summary>
    private float totalLength         = 528f;      //进度条长度
   
    /// <summary>
    /// Holds the last exception, request or download error text, set before the Timeout screen is
    /// shown.
    /// </summary>
    public string errorMessage; 

    public NGUILoadingController loading;
    public UISprite progress;
    public UISprite progressBg;

    /// <summary>
    /// Size of the progress sprite as authored, captured in Awake__ before any resize; the width is
    /// the floor that Update never shrinks the bar below.
    /// </summary>
    private int progressHeight;
    private int progroessWidth;
    /// <summary>
    /// Status or error text for the login and register forms, such as the empty-field warning or
    /// the server's retMsg.
    /// </summary>
    public string msg = string.Empty;

    JSonManager jsonManager;
    string jsonURL;

    /// <summary>
    /// Base server address; jsonURL and both Config paths are built from it in Awake__, so a change
    /// only takes effect before that runs.
    /// </summary>
    public static string host = "http://www.diyhome.example";

    bool showLogin;
    public string account;
    /// <summary>
    /// Set when a saved Account exists at startup and overwritten by the checkbox value on every
    /// OnLogin call; after a successful login it decides whether Account is saved or deleted.
    /// </summary>
    public bool rememberMe;                     //记住密码
    string password;

    string updateParams  = "-urlhttp:// -time2014";
    string updateEXEURL;
    string updateRAR;
    string updateTIME;
    string updateResult  = string.Empty;
    string updateTime    = string.Empty;
    /// <summary>
    /// Folder above the data folder; Awake prefixes dat and exe with it, turning the two file names
    /// below into absolute paths.
    /// </summary>
    private string localPath;
    private string dat = "localInfo.dat";
    private string exe = "systemInfo.exe";
    /// <summary>
    /// System id read from the helper's output file; an empty value stops startup, and it feeds
    /// both the machine code and ActivationPlayer.
    /// </summary>
    private string sysid = string.Empty;
    private Process sysInfoProcess;

    /// <summary>
    /// First 12 characters of the ProductVersion of the updater and of the main exe, or empty if
    /// reading fails; compared as strings with the server's versions.
    /// </summary>
    string upgrader_Version = string.Empty;
    string main_Version     = string.Empty;

    /// <summary>
    /// s_Code is the registration code, kept in PlayerPrefs under "s_Code" only while
    /// RegisterClass.RegistIt accepts it for m_Code, the machine code derived from sysid.
    /// </summary>
    private string s_Code;
    public string m_Code;
    /// <summary>
    /// Result of the startup code check; IsRegisterOrLogin uses it to choose between Login and
    /// Register.
    /// </summary>
    bool isRegister;

    private string upgraderMsg = string.Empty;

    Resolution[] res;
    
    StartupInfo si;
    /// <summary>
    /// Backing field; the input handlers write it directly to gate which handler accepts a click
    /// without redrawing the screen, whereas assigning CurrentState also redraws.
    /// </summary>
    State state = State.Empty;

    /// <summary>
    /// Server answers for the updater (type "2") and the main client (type "1"); their updFlag
    /// decides whether cancelling an upgrade continues or quits.
    /// </summary>
    VersionInfo upgraderInfo;
    VersionInfo mainInfo;

    /// <summary>
    /// The running updater download; Update reads its progress only while this is non-null and
    /// state is UpgraderIsRuning.
    /// </summary>
    WWW www;

    RegisterClass rc;

    /// <summary>
    /// The first UIRoot and those of its direct children without a Camera; ChangeState toggles
    /// these children by name.
    /// </summary>
    UIRoot root;
    List<GameObject> uis;
    //=================================数据从文件加载控制==========================================
    enum State
    {
        Empty,
        Update,
        Login,
        Connecting,
        Register,
        Upgrader,
        UpgraderIsRuning,
        Timeout
    }

    private State CurrentState
    {
        get { return state; }
        set { state = value; ChangeState(value); }
    }

    /// <summary>
    /// Must run before the first CurrentState assignment, because ChangeState reads uis.
    /// Enumerating a Transform yields only direct children, and children carrying a Camera are left
    /// out so they are never hidden.
    /// </summary>
    private void FindUIs()
    {
        uis = new List<GameObject>();

        root = UIRoot.list.Count > 0 ? UIRoot.list[0] : null;
        if (root != null)
        {
            foreach (var item in root.transform)
            {
                if (!((Transform)item).camera)
                    uis.Add(((Transform)item).gameObject);
            }
        }
    }
    void OnGUI()
    {
    }

    /// <summary>
    /// Resets to the default set, then for two specific CompanyName values swaps the default set
    /// for the gtImages set or the third set; any other company keeps the default set.
    /// </summary>
    void ModifyTextureByCompanyName()
    {
        if (defaultImages == null || gtImages == null || elbeviaImages == null)
        {
            return;
        }
        foreach (GameObject default_image in defaultImages)
        {
            NGUITools.SetActive(default_image, true);
        }
        foreach (GameObject gt_image in gtImages)
        {
            NGUITools.SetActive(gt_image, false);
        }
        foreach (GameObject elbevia_image in elbeviaImages)
        {
            NGUITools.SetActive(elbevia_image, false);
        }

        if (Database.companyName == CompanyName.ZendeZa)
        {
            foreach (GameObject default_image in defaultImages)
            {
                NGUITools.SetActive(default_image, false);
            }
            foreach (GameObject gt_image in gtImages)
            {
                NGUITools.SetActive(gt_image, true);
            }
        }
        else if (Database.companyName == CompanyName.ELBEVIA)
        {
            foreach (GameObject default_image in defaultImages)
            {
                NGUITools.SetActive(default_image, false);
            }
            foreach (GameObject elbevia_image in elbeviaImages)
            {
                NGUITools.SetActive(elbevia_image, true);
            }
        }
    }

    void Awake()
    {
        // The touch builds "T" and "W" show the startup message at half progress, and without
        // network use the config scene is requested at once.
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            loading.OnChange(0.5f, "系统正在启动，请稍候……");
        }
        if (!Database.isUseNet)
        {
            Application.LoadLevel(Database.isTouch + "Config");
        }
        // dat and exe are made absolute by prefixing the field values, so this must run only once
        // per instance.
        localPath = Application.dataPath + "/../";
        dat = localPath + dat;
        exe = localPath + exe;

        ModifyTextureByCompanyName();
        CallSystemInfo();
    }
    //启动加载信息程序
    private void CallSystemInfo()
    {
        try
        {
            // Removes a stale output file first, so CheckDatFile only accepts a file written by
            // this run of the helper.
            if (File.Exists(dat)) File.Delete(dat);
            Process process = new Process();
            sysInfoProcess = process;
            process.StartInfo.FileName = exe;
            process.Start();         
            // Started by name, so CheckDatFile must remain an IEnumerator method of this class.
            StartCoroutine("CheckDatFile");
        }
        catch (Exception e)
        {
            // If the helper cannot start, the screen stays at zero progress with an error and
            // startup goes no further.
            errorMessage = e.Message;
            loading.OnChange(0f, "系统信息程序启动失败！");
        }
    }
    //等待系统信息收集程序写出信息文件
    IEnumerator CheckDatFile()
    {
        // Waits one second, then checks once per frame; yielding a bool is not a yield
        // instruction, so Unity just resumes on the next frame.
        yield return new WaitForSeconds(1f);
        while (!File.Exists(dat))
        {
            // If the helper has exited and still no file exists, startup ends with an error
            // instead of polling forever.
            if (sysInfoProcess.HasExited && !File.Exists(dat))
            {
                loading.OnChange(0f, "系统信息获取失败！");
                yield break;
            }
            yield return File.Exists(dat);
        }
        yield return new WaitForSeconds(1f);
        try
        {
            // The id is trimmed and the file deleted; only a non-empty id continues startup, and a
            // read failure ends with the same error message.
            sysid = File.ReadAllText(dat).Trim();
            if (File.Exists(dat)) File.Delete(dat);
            if (!string.IsNullOrEmpty(sysid)) Awake__();
            else loading.OnChange(0f, "系统信息获取失败！");
        }
        catch (Exception e)
        {
            errorMessage = e.Message;
            loading.OnChange(0f, "系统信息获取失败！");
        }
    }
    //正常启动DIY3D
    private void Awake__()
    {
        // FindUIs comes first because the CurrentState assignment below calls ChangeState, which
        // needs uis.
        FindUIs();

        NGUITools.SetActive(progress.gameObject, false);

        // Captured while the bar still has its authored size; Update later uses the width as the
        // minimum.
        progressHeight = progress.GetComponent<UISprite>().height;
        progroessWidth = progress.GetComponent<UISprite>().width;

        if (progressBg != null)
        {
            totalLength = progressBg.GetComponent<UISprite>().width;
        }

        // User info is created fresh on each start; State.Empty hides the screens and shows the
        // loading message unless a child named Empty exists.
        Database.userInfo = new UserInfo();
        CurrentState = State.Empty;

        rc = new RegisterClass();
        // A stored code survives only if RegistIt accepts it for this machine's code; otherwise it
        // is wiped from PlayerPrefs so the Register screen asks for a new one.
        s_Code = PlayerPrefs.GetString("s_Code");
        m_Code = rc.CreateMachineCode(sysid);
        isRegister = rc.RegistIt(m_Code, s_Code);
        Database.userInfo.mCode = m_Code;
        if (isRegister)
        {
            Database.userInfo.sCode = s_Code;
        }
        else
        {
            s_Code = string.Empty;
            PlayerPrefs.DeleteKey("s_Code");
        }

        // A previously remembered account pre-fills the login and turns rememberMe on.
        account = PlayerPrefs.GetString("Account");
        if (!string.IsNullOrEmpty(account))
        {
            rememberMe = true;
        }

        try
        {
            si = new StartupInfo();
            // The updater exe path doubles as ReturnPath, the program that OnMianUpdate hands
            // control to.
            si.ReturnPath = Application.dataPath + "/../Update/Update.exe";

            // An unreadable version leaves an empty string, which any non-empty server version
            // sorts after, so an upgrade is then offered.
            upgrader_Version = GetVersion(Application.dataPath + "/../Update/Update.exe");
            main_Version = GetVersion(Application.dataPath + "/../diy.exe");
            Database.version_main = main_Version;
            Database.version_help = upgrader_Version;
            // Quits when AutoUpdate.Core.IsRunning reports a running update, checked both without
            // and with the updater path.
            if (AutoUpdate.Core.IsRunning())
            {
                Application.Quit();
            }
            if (AutoUpdate.Core.IsRunning(si.ReturnPath))
            {
                Application.Quit();
            }


            jsonURL = host + "/diy3d/json.html";

            jsonManager = GetComponent<JSonManager>();
            //获取ClientConfig的路径
            if (ClientInit.host.IndexOf("homeportal") >= 0 || ClientInit.host.IndexOf("diyhome") >= 0 || ClientInit.host.IndexOf("192.168.1.5") >= 0)
            {
                Config.configPath = ClientInit.host + "/upload/unity3d/Browser/config_Client.xml";
                Config.cubemapPath = ClientInit.host + "/upload/unity3d/Browser/GrayCloudyDaySkybox.u43.unity3d";
            }
            else
            {
                Config.configPath = ClientInit.host + "/core/upload/unity3d/Browser/config_Client.xml";
                Config.cubemapPath = ClientInit.host + "/core/upload/unity3d/Browser/GrayCloudyDaySkybox.u43.unity3d";
            }

            // The SQLite file sits in the parent of StartupInfo's selfDir.
            Database.sqlite = new SQLiteManager(si.selfDir.Parent + "\\" + Database.sqlDatabase, Database.sqlTables);

            //检查是否修改 若修改 则检查版本
            if (Database.isCheckUpgrade)
            {
                if (si.ArgsList == null)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("tradeId", "diy3d_queryClientVersion");
                    // systemType is 2 for the touch builds "T" and "W", otherwise 1; type "2" asks
                    // about the updater.
                    form.AddField("systemType", Database.isTouch == "T" || Database.isTouch == "W" ? 2 : 1);
                    form.AddField("type", "2");
                    StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_QueryClientVersion_Upgrade"));
                }
                else if (si.ArgsList.ContainsKey("update") && si.ArgsList["update"] == "succeed")
                {
                    IsRegisterOrLogin();
                }
                else
                {
                    Application.Quit();
                }
            }
            else
            {
                IsRegisterOrLogin();
            }
        }
        catch
        {
            // Any exception during this setup quits the application.
            Application.Quit();
        }
    }
    public string GetVersion(string path)
    {
        string v = string.Empty;
        try
        {
            FileInfo fi = new FileInfo(path);
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(fi.FullName);
            v = fv.ProductVersion.Substring(0, 12);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return v;

    }
    void Start()
    {
        NGUISeparationCustomer.ChangeLoginBg(loginBg);
        NGUISeparationCustomer.ChangeRegisterBg(registerBg);
        NGUISeparationCustomer.ChangeTimeoutBg(timeoutBg);
        NGUISeparationCustomer.ChangeExitButtonBg(exitButtonBg);
    }

    void OnCallback_QueryClientVersion_Upgrade()
    {
        // An upgrade is offered only when updFlag is "1", version, md5 and url are all set, and
        // the server version sorts after the installed one as a string (for example "2.0.1" after
        // "2.0.0"). Otherwise, or when the server reports no upgrade data, the main-client check
        // follows; a null reply or any other code leads to Timeout.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            try
            {
                upgraderInfo = JSonManager.ParseUpgradeInfo(this.jsonManager.jsonData);

                if (upgraderInfo.updFlag == "1" && !string.IsNullOrEmpty(upgraderInfo.version) && !string.IsNullOrEmpty(upgraderInfo.md5) && !string.IsNullOrEmpty(upgraderInfo.url) && string.Compare(upgraderInfo.version, upgrader_Version) > 0)
                {
                    // Type "2" names the saved zip and the History backup folder in LoadUpgrade.
                    upgraderInfo.type = "2";
                    CurrentState = State.Upgrader;
                    upgraderMsg = "系统需要更新数据，单击确定开始......";
                }
                else
                {
                    IsClientUpdate();
                }
            }
            catch (Exception e)
            {
                // A parse exception is only logged, and the screen stays as it was.
                Debug.LogError(e.ToString());

            }
        }
        else
            if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_noUpgradeData)
            {
                IsClientUpdate();
            }
            else
            {
                errorMessage = jsonManager.errorMessage;
                CurrentState = State.Timeout;
            }
    }

    //加载 带进度条
    IEnumerator LoadUpgrade(string url)
    {
        // Shows the progress bar, which Update drives from www until the download ends.
        loading.OnChange(1f, " ");
        NGUITools.SetActive(progress.gameObject, true);
        www = new WWW(url);

        yield return www;
        if (www.error == null)
        {
            try
            {

                // The package must match the server's MD5 before anything on disk changes.
                if (HomeTypeCore.Utility.MD5Encrypt(www.bytes) != upgraderInfo.md5)
                {
                    throw (new Exception());
                }
                string DIY = si.SetDirectory(DirPos.AppParent, string.Empty);     //应用程序父目录
                string UPDATE = si.SetDirectory(DirPos.AppCurrent, string.Empty); //应用程序当前目录
                string TEMPS = si.SetDirectory(DirPos.AppCurrent, "Temps");     //应用程序当前目录下的Temps目录
                string BACKUP = si.SetDirectory(DirPos.AppCurrent, "History/" + upgraderInfo.type + "_" + upgraderInfo.updTime + "BAK");     //应用程序当前目录下的History/*_*BAK目录

                // Backup and temp folders for this type and updTime are cleared first, so
                // extraction starts from empty folders.
                si.ClearDirectory(BACKUP);          //清理目璛BACKUP
                si.ClearDirectory(TEMPS);           //清理目璛TEMPS
                // Saved in the updater folder as "<type>_<updTime>.zip".
                string saveFile = UPDATE + @"\" + upgraderInfo.type + "_" + upgraderInfo.updTime + ".zip";
                FileStream fs = new FileStream(saveFile, FileMode.Create, FileAccess.Write);
                fs.Write(www.bytes, 0, www.bytes.Length);
                fs.Flush();
                fs.Close();
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(saveFile))
                {
                    zip.Password = AutoUpdate.Core.zipPassword;
                    // Every entry's full path must lie under Temps, and the trailing separator
                    // keeps a sibling folder such as TempsX from matching; a single entry outside
                    // aborts before anything is extracted.
                    string tempsRoot = Path.GetFullPath(TEMPS).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    foreach (Ionic.Zip.ZipEntry entry in zip)
                    {
                        string entryPath = Path.GetFullPath(Path.Combine(TEMPS, entry.FileName));
                        if (!entryPath.StartsWith(tempsRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            throw (new Exception());
                        }
                    }
                    zip.ExtractAll(TEMPS, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);       //解压 Update 中的zip文件 解压到 Temps 中
                }
                // These locals shadow the exe field and are path suffixes appended to TEMPS,
                // UPDATE and BACKUP.
                string exe = @"\Update.exe";
                string data = @"\Update_Data";

                // Only when the Check call on the extracted exe and data folder passes is the
                // current updater copied to History and then overwritten; otherwise the upgrade
                // fails.
                if (si.Check(TEMPS + exe, TEMPS + data))
                {
                    si.BackupDirectory(UPDATE + data, BACKUP + data);   //备份旧版本数据 备份到 History/*_*BAK 中
                    si.BackupFile(UPDATE + exe, BACKUP + exe);          //备份旧版本EXE程序 备份到 History/*BAK 中

                    si.BackupDirectory(TEMPS + data, UPDATE + data);    //用新版本数据替换旧版本数据
                    si.BackupFile(TEMPS + exe, UPDATE + exe);           //用新版EXE程序替换旧版本EXE程序

                    Database.version_help = upgraderInfo.version;
                }
                else
                {
                    throw (new Exception());
                }
                // With the updater replaced, the main-client version check runs next.
                IsClientUpdate();
            }
            catch (Exception e)
            {
                Debug.LogError("Error!" + e.ToString());
                // Any failure offers the Upgrader screen again with a retry message.
                upgraderMsg = "系统升级失败，请重试！";
                CurrentState = State.Upgrader;
            }
        }
        else
        {
            // A download error only sets the message.
            upgraderMsg = "URL 连接错误！";
        }
        // Both outcomes end by hiding the bar and dropping www, which stops Update from reading
        // it.
        loading.OnChange(1f, string.Empty);
        NGUITools.SetActive(progress.gameObject, false);
        www = null;
    }

    private void IsClientUpdate()
    {
        // Same query as the updater check but with type "1", answered in
        // OnCallback_QueryClientVersion.
        WWWForm form = new WWWForm();
        form.AddField("tradeId", "diy3d_queryClientVersion");
        form.AddField("systemType", Database.isTouch == "T" || Database.isTouch == "W" ? 2 : 1);
        form.AddField("type", "1");
        StartCoroutine(this.jsonManager.SendRequest(jsonURL, form, this, "OnCallback_QueryClientVersion"));
    }
    void OnCallback_QueryClientVersion()
    {
        // Applies the same rules as the updater callback, compared against main_Version; the
        // Update screen then waits for OnMianUpdate or OnMianUpdateCancel.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            try
            {
                mainInfo = JSonManager.ParseUpgradeInfo(this.jsonManager.jsonData);

                if (mainInfo.updFlag == "1" && !string.IsNullOrEmpty(mainInfo.version) && !string.IsNullOrEmpty(mainInfo.md5) && !string.IsNullOrEmpty(mainInfo.url) && string.Compare(mainInfo.version, main_Version) > 0)
                {
                    mainInfo.type = "1";
                    CurrentState = State.Update;
                }
                else
                {
                    IsRegisterOrLogin(); 
                }

            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
        else
            if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_noUpgradeData)
            {
                IsRegisterOrLogin(); 
            }
            else
            {
                errorMessage = jsonManager.errorMessage;
                CurrentState = State.Timeout;
            }

    }

   

    private void IsRegisterOrLogin()
    {
        // Chooses Login when the stored code passed the startup check and Register otherwise, then
        // applies the same screen again at the end of the frame.
        if (isRegister)
        {
            CurrentState = State.Login;
        }
        else
        {
            CurrentState = State.Register;
        }
        StartCoroutine(DelayChangeState());
    }

    IEnumerator DelayChangeState()
    {
        yield return new WaitForEndOfFrame();
        ChangeState(CurrentState);
    }

    void OnCallback_Login()
    {
        // On success the ActivationPlayer check with s_Code and sysid must also pass before user
        // info is filled. validTime and sysTime go through Convert.ToDateTime, which throws on an
        // unparsable string. The account is saved or deleted according to rememberMe, then
        // PrepareGoto loads the config.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            if (HomeTypeCore.Core.ActivationPlayer(s_Code, sysid))
            {
                Database.userInfo.userName = account;
                Database.userInfo.passworld = password;
                Database.userInfo.jsessionid = jsonManager.jsonData[Database.jsessionid].ToString();
                Database.userInfo.isLogin = true;
                Database.userInfo.validTimeStr = jsonManager.jsonData["validTime"].ToString();
                Database.userInfo.sysTimeStr = jsonManager.jsonData["sysTime"].ToString();
                Database.userInfo.validTime = Convert.ToDateTime(Database.userInfo.validTimeStr);
                Database.userInfo.sysTime = Convert.ToDateTime(Database.userInfo.sysTimeStr);
                if (rememberMe)
                {
                    PlayerPrefs.SetString("Account", account);
                }
                else
                {
                    PlayerPrefs.DeleteKey("Account");
                }
                StartCoroutine(PrepareGoto());
            }
            else
            {
                // If activation fails, only the two codes are logged.
                Debug.LogError(s_Code + "," + m_Code);
            }
        }
        else if (jsonManager.jsonData != null)
        {
            // A server refusal shows retMsg and sets state back to Login so OnLogin accepts
            // another try, without redrawing.
            msg = jsonManager.jsonData[Database.retMsg].ToString();
            state = State.Login;
        }
        else
        {
            // With no reply at all the Timeout screen is shown by calling ChangeState directly, so
            // the state field keeps its value.
            msg = "网络连接超时";
            ChangeState(State.Timeout);
        }
    }

    void OnCallback_Register()
    {
        // Same as the login callback, but s_Code is also stored in user info and PlayerPrefs, so
        // the next start passes the code check.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            if (HomeTypeCore.Core.ActivationPlayer(s_Code, sysid))
            {
                Database.userInfo.userName = account;
                Database.userInfo.passworld = password;
                Database.userInfo.jsessionid = jsonManager.jsonData[Database.jsessionid].ToString();
                Database.userInfo.isLogin = true;
                Database.userInfo.sCode = s_Code;
                PlayerPrefs.SetString("s_Code", s_Code);
                Database.userInfo.validTimeStr = jsonManager.jsonData["validTime"].ToString();
                Database.userInfo.sysTimeStr = jsonManager.jsonData["sysTime"].ToString();
                Database.userInfo.validTime = Convert.ToDateTime(Database.userInfo.validTimeStr);
                Database.userInfo.sysTime = Convert.ToDateTime(Database.userInfo.sysTimeStr);
                StartCoroutine(PrepareGoto());
            }
        }
        else if (jsonManager.jsonData != null)
        {
            msg = jsonManager.jsonData[Database.retMsg].ToString();
        }
        else
        {
            msg = "网络连接超时";
            ChangeState(State.Timeout);
        }
        // Every outcome ends with state set to Register, so OnRegister accepts input again.
        state = State.Register;
    }

    IEnumerator Pop()
    {
        yield return new WaitForEndOfFrame();
        CurrentState = state;
    }

    private void ChangeState(State state)
    {
        // Nothing changes when FindUIs found no children.
        if (uis.Count == 0)
        {
            return;
        }
        foreach (GameObject gameObject in uis)
        {
            // Close, UI_Loading and Logo stay visible on every screen.
            if (gameObject.name != "Close" && gameObject.name != "UI_Loading" && gameObject.name != "Logo")
            {
                NGUITools.SetActive(gameObject, false);
            }
        }
        // FindChild looks for a direct child whose name equals the state, so State.Login shows the
        // child named "Login"; if there is none, the loading message appears at zero progress.
        Transform target = root.transform.FindChild(state.ToString());
        if (target != null)
        {
            NGUITools.SetActive(target.gameObject, true);
            loading.OnChange(1f, string.Empty);
        }
        else
        {
            loading.OnChange(0f, "正在加载……请稍候。");
        }
    }

    void Update()
    {
        if (www != null && state == State.UpgraderIsRuning)
        {
            if (progress != null)
            {
                // With totalLength 528 and progress 0.25 the width is 132; at 0.01 the value is 5,
                // so an authored width of 20 keeps the bar at 20.
                int moveLenght = (int)(www.progress * totalLength);
                moveLenght = Mathf.Max(progroessWidth, moveLenght);
                progress.SetDimensions(moveLenght, progressHeight);
            }
        }
    }

    /// <summary>
    /// 客户端升级
    /// </summary>
    public void OnClientUpgrade()
    {
        // Acts only on the Upgrader screen; switching to UpgraderIsRuning first lets Update drive
        // the bar and makes a second click do nothing.
        if (state == State.Upgrader)
        {
            state = State.UpgraderIsRuning;
            upgraderMsg = "系统升级，请不要关闭程序，否则DIY可能无法正常启动！";
            StartCoroutine(LoadUpgrade(upgraderInfo.url));
        }
    }

    public void OnClientUpgradeCancel()
    {
        // Stops every coroutine on this behaviour, including a running download. updFlag "0"
        // continues to the main-client check, "1" quits, and any other value leaves the screen as
        // it is.
        StopAllCoroutines();
        if (upgraderInfo.updFlag == "0")
        {
            IsClientUpdate();
        }
        else if (upgraderInfo.updFlag == "1")
        {
            Application.Quit();
        }
    }

    public void OnMianUpdate()
    {
        // Only from the Update screen: marks Connecting, removes the JSonManager component at
        // once, and hands control to the updater through AutoUpdate.Core.GotoEXE with parameters
        // built from mainInfo.
        if (state == State.Update)
        {
            this.state = State.Connecting;
            DestroyImmediate(jsonManager);
            AutoUpdate.Core.GotoEXE(si.ReturnPath, mainInfo.CreateParam());
        }
    }
    public void OnMianUpdateCancel()
    {
        // updFlag "0" continues to login or registration, while "1" stops all coroutines and
        // quits.
        if (mainInfo.updFlag == "0")
        {
            IsRegisterOrLogin();
        }
        else if (mainInfo.updFlag == "1")
        {
            StopAllCoroutines();
            Application.Quit();
        }
    }

    public void OnAutoRegister(string account, string psd, string mobileno)
    {
        // Accepted only on Register; state goes to Empty so further clicks are ignored until the
        // reply. A code is generated from the machine code with RegisterClass.GetCode and sent
        // together with the account, password, machine code and mobile number.
        if (state == State.Register)
        {
            state = State.Empty;
            this.account = account.Trim();
            password = psd.Trim();
            mobileno = mobileno.Trim();
            Debug.Log(this.account);
            if (!string.IsNullOrEmpty(this.account) && !string.IsNullOrEmpty(password))
            {
                Debug.Log(m_Code);
                s_Code = rc.GetCode(m_Code);
                Debug.Log(s_Code);
                WWWForm form = new WWWForm();
                form.AddField("tradeId", Database.tradeId_newClientRegister);
                form.AddField("userName", this.account);
                form.AddField("password", password);
                form.AddField("machineCode", m_Code);
                form.AddField("license", s_Code);
                form.AddField("mobileno", mobileno);

                msg = "正在快速注册……";
                StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_AutoRegister"));
            }
            else
            {
                // Empty account or password returns to Register with a message.
                msg = "帐号、密码不能为空！";
                state = State.Register;
            }
        }
    }
    void OnCallback_AutoRegister()
    {
        Debug.Log(jsonManager.rawString);
        // Unlike the other two callbacks, success here skips ActivationPlayer; user info and the
        // generated code are stored before PrepareGoto, and a refusal returns to Register with
        // retMsg.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Database.userInfo.userName = account;
            Database.userInfo.passworld = password;
            Database.userInfo.jsessionid = jsonManager.jsonData[Database.jsessionid].ToString();
            Database.userInfo.isLogin = true;
            Database.userInfo.sCode = s_Code;
            PlayerPrefs.SetString("s_Code", s_Code);
            Database.userInfo.validTimeStr = jsonManager.jsonData["validTime"].ToString();
            Database.userInfo.sysTimeStr = jsonManager.jsonData["sysTime"].ToString();
            Database.userInfo.validTime = Convert.ToDateTime(Database.userInfo.validTimeStr);
            Database.userInfo.sysTime = Convert.ToDateTime(Database.userInfo.sysTimeStr);
            StartCoroutine(PrepareGoto());

        }
        else if (jsonManager.jsonData != null)
        {
            msg = jsonManager.jsonData[Database.retMsg].ToString();
            state = State.Register;
        }
        else
        {
            msg = "网络连接超时";
            ChangeState(State.Timeout);
        }

    }
    public void OnRegister(string sCode, string account, string psd)
    {
        if (state == State.Register)
        {
            state = State.Empty;
            s_Code = sCode.Trim();
            this.account = account.Trim();
            password = psd.Trim();

            // The entered code is checked locally against the machine code before anything is
            // sent; a rejected code, or an empty account or password, returns to Register with a
            // message.
            if (!string.IsNullOrEmpty(this.account) && !string.IsNullOrEmpty(password))
            {
                if (rc.RegistIt(m_Code, s_Code))
                {
                    state = State.Empty;
                    WWWForm form = new WWWForm();
                    form.AddField("tradeId", Database.tradeId_clientRegister);
                    form.AddField("userName", this.account);
                    form.AddField("password", password);
                    form.AddField("machineCode", m_Code);
                    form.AddField("license", s_Code);
                    StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_Register"));

                }
                else
                {
                    msg = "注册码错误，请重新填写！";
                    state = State.Register;
                }
            }
            else
            {
                msg = "帐号、密码不能为空！";
                state = State.Register;
            }

        }
    }

    //登陆
    public void OnLogin(string account, string psw, bool remember)
    {
        // remember is stored even when the click is ignored because the state is not Login.
        rememberMe = remember;

        if (state == State.Login)
        {
            this.account = account.Trim();
            password = psw.Trim();
            // Only a non-empty account and password send the request, with state set to Empty so a
            // second click waits for the reply; otherwise the message is set and state stays
            // Login.
            if (!string.IsNullOrEmpty(this.account) && !string.IsNullOrEmpty(password))
            {
                state = State.Empty;
                WWWForm form = new WWWForm();
                form.AddField("tradeId", Database.tradeId_clientLogin);
                form.AddField("userName", this.account);
                form.AddField("password", password);
                form.AddField("machineCode", m_Code);
                form.AddField("license", s_Code);
                msg = "正在登录……";
                StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_Login"));
            }
            else
            {
                msg = "帐号、密码不能为空！";
            }
        }
    }

    //用户退出 
    public void OnLoginCancel()
    {
        Debug.Log(" OnLoginCancel");
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    private IEnumerator PrepareGoto()
    {
        // Checks that the client config URL can be downloaded before loading "<isTouch>Config",
        // for example "TConfig" for a touch build; on failure the URL and error go to errorMessage
        // and the Timeout screen shows.
        WWW www = new WWW(Config.configPath);
        yield return www;
        if (www.error == null)
        {
            Application.LoadLevel(Database.isTouch + "Config");
        }
        else
        {
            errorMessage =  www.url + "::" + www.error.ToString();
            ChangeState(State.Timeout);
        }
    }
    //超级进入，相当于配置异常
    public void SuperEnter()
    {
        // Loads the config scene with no login, version or config check.
        Application.LoadLevel(Database.isTouch + "Config");
    }
    /// <summary>
    /// 重新输入序列码
    /// </summary>
    public void ResetSCode()
    {
        // Removes both the saved code and the remembered account, so the next start also lands on
        // Register, and shows the Register screen now.
        s_Code = string.Empty;
        PlayerPrefs.DeleteKey("s_Code");
        PlayerPrefs.DeleteKey("Account");
        CurrentState = State.Register;
    }
}
