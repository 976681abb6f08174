/*
 * Acts as the persistent controller for the shared popup interface, and survives level loads so it
 * can reload the design level and keep its windows. SetState is the hub: it activates one popup
 * object, moves it onto an interaction layer after a frame, and narrows both UI cameras' event
 * masks so only that popup takes input; Normal undoes all of this. Save, save-as, new and render
 * first run GetSceneSnapshot, which hides overlays, grabs the screen and then invokes a handler by
 * method name. Saving posts a form through JSonManager and finishes in a callback also named by
 * string. A small local file browser fills a grid panel so the user can pick a floor-plan picture.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using HomeTypeCore;
using System.Collections;
using System.Collections.Generic;
public class NGUICommUIController : MonoBehaviour
{

	/// <summary>
	/// Swapped against gtImages and elbeviaImages by ModifyTextureByCompanyName, which shows
	/// exactly one of the three sets.
	/// </summary>
	public GameObject[] defaultImages;
	public GameObject[] gtImages;
	public GameObject[] elbeviaImages;
	
    public GameObject viewRenderPivot;
	public Camera panoCamera;
	public GameObject panoContainer;
	
    public GameObject groupButton;
    public GameObject loginButton;
    public GameObject exitLoginButton;
    public GUISkin skin;

    // 用于程序变量的保存
    private Rect usernameRect;
    private Rect roomnameRect;
    private Rect modelnameRect;
    public GameObject listContainer_1;

    public GameObject openBackground;
    public GameObject popWindows;

    public FileListController filelistController;

    public GameObject popSaveAsWindow;
    public GameObject popLoginWindow;
    public GameObject popFeedbackWindow;
    public GameObject popNewHintWindow;
    public GameObject message_Feedback;
    public GameObject message_SaveAsing;
    public GameObject message_SaveAsSuccess;
    public GameObject message_SaveAsFail;
    public GameObject message_DeleteFile;
    public GameObject message_ExitLogin;
    public GameObject popRenderWindow;
    public GameObject popRenderQueryWindow;
    public GameObject popRenderViewStaticWindow;
    public GameObject popRenderViewPanoWindow;
    public GameObject popRenderViewOggWindow;

    public GameObject top;
    /// <summary>
    /// loadedLevel, suitRect and debugRect are only assigned in the shown code.
    /// </summary>
    private int loadedLevel;
    private Rect suitRect;
    private Rect debugRect;
    public FileListController fileListController;
    private JSonManager jsonManager;

    private CameraDesignController cameraDesignController;
    private CameraViewController cameraViewController;
    private TouchManagerScript touchManagerScript;

    /// <summary>
    /// Only null-checked and hidden in OnRenderQuery; nothing in this class assigns it.
    /// </summary>
    GameObject droplist_class;

    // 用于硬件设备断开时使用
    public static string info = string.Empty;

    // 用于标识是否开始保存
    bool startSaveTimer = false;
    float saveTime = 0f;
    // 判断是否超过15秒
    float saveDelay = 15f;

    public GameObject undoContainerMat;
    public UILabel logoVersionInfo;
    public GameObject ngui_background;
    public GameObject ngui_smallBackground;
    public GameObject ngui_newHint;
    public GameObject ngui_saveAs;
    public GameObject ngui_importPicture;
    public GameObject ngui_open;
    public GameObject ngui_renderBrowse;
    public GameObject ngui_renderStaticAndPano;
    public GameObject ngui_renderStatic;
    public GameObject ngui_renderPano;
    public GameObject ngui_renderOgg;
    public GameObject ngui_renderSubmit;
    public GameObject ngui_feedback;
    public GameObject ngui_SystemNotice;
    public GameObject ngui_noRoom;
    public GameObject ngui_about;
    public GameObject ngui_versatileMessage;
    public GameObject ngui_wait;
    public GameObject ngui_quitApp;
    public GameObject ngui_filePanel;
    public UITexture ngui_Preview;
    public GameObject ngui_sweepInfo;
    public GameObject ngui_buy;
    public GameObject ngui_logo;
    public GameObject ngui_aboutLogo;
    public GameObject ngui_quitAppBg;
    public GameObject ngui_render;
    public GameObject ngui_netShare;
    public GameObject ngui_onlyBg;
    public GameObject ngui_bgWindow;
    public GameObject ngui_systemSet;

    public UICamera uiCamera;
    /// <summary>
    /// Found by OnSceneChange for Layer_18 in the current scene. SetState does nothing while it is
    /// null, and Update retries the lookup every frame until it is set.
    /// </summary>
    private UICamera otherUICamera;
    string currentScene;
    public NGUILoadingController loading;

    /// <summary>
    /// Assigned nowhere in the shown code; SetState keeps the visible window in lastTarget instead.
    /// </summary>
    UIState state;

    /// <summary>
    /// The last popup SetState showed, so that returning to Normal can move it back off the popup
    /// interaction layer.
    /// </summary>
    GameObject lastTarget;
    /// <summary>
    /// 窗口标题
    /// </summary>
    public string popTitle;

    /// <summary>
    /// Callers fill these v_ fields before calling SetState(VersatileMessage), which uses them to
    /// choose the icon, text, cancel button and state to return to.
    /// </summary>
    public string v_message;
    public bool v_joy;
    public bool v_angry;
    public bool v_warn;
    public bool v_cancelbutton;
    public UIState v_returnState;

    public string selectFilePath;
    public string userName;
    public string fileName;
    public bool showResult;

    /// <summary>
    /// Recomputed every frame in Update from the undo stacks; each *bg flag is simply the negation
    /// of its *Enabled flag.
    /// </summary>
    public bool undoEnabled = false;
    public bool redoEnabled = false;
    public bool undobg = false;
    public bool redobg = false;

    public bool undoEnabledMat = false;
    public bool redoEnabledMat = false;
    public bool undobgMat = false;
    public bool redobgMat = false;

    /// <summary>
    /// Created in Start with fileSelectedCallback and a jpg/png pattern; it supplies the drives,
    /// directories, files and current directory that the browser grid shows.
    /// </summary>
    HomeTypeCore.FileBrowserBase filebase;
    string currentPreivew;
    /// <summary>
    /// Fixed copy target for picked pictures; GetTargetPath appends the source extension to it.
    /// </summary>
    string temPath;
    /// <summary>
    /// Indexed by the FileBrowserBase.Icon value cast to int, so those values must stay within 0–2.
    /// </summary>
    string[] iconFiles = {"文件浏览_硬盘","文件浏览_目录" ,"文件浏览_文件"};
    string iconPath = "Icon_Directory";
    enum GroupDefinition
    {
        FileBrowser = 5,
    }

    /// <summary>
    /// Values passed to SetState. Normal clears every popup, and each other value picks one window
    /// and its title.
    /// </summary>
    public enum UIState
    {
        Normal = 0,
        NewHint = 1,
        SaveAs = 2,
        ImportPicture = 3,
        Open = 4,
        RenderBrowse = 5,
        RenderStatic = 6,
        RenderPano = 7,
        RenderOgg = 8,
        RenderSubmit = 9,
        Feedback = 10,
        SystemNotice = 11,
        RenderStaticAndPano = 12,
        NoRoom = 13,
        About = 14,
        VersatileMessage = 15,
        Wait = 16,
        QuitApp = 17,
        SweepInfo = 18,
        Buy = 19,
        Render = 20,
        NetShare = 21,
        OnlyBg = 22,
        SystemSet = 23,
        Null = 24,
    }

    /// <summary>
    /// 当场景发生改变时，通知相应的方法进行处理
    /// </summary>
    /// <param name="scene">更改后的场景名称</param>
    void OnSceneChange(string scene)
    {
        // Layer_18 is the layer SetState uses for scene UI input when no popup is open.
        currentScene = scene;
        otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(HomeTypeCore.LayerName.Layer_18.ToString()));
    }

    public void SetSweepInfo(string info)
    {
        // Sets the label text before SetState, because the SweepInfo branch activates the panel
        // and calls OnRun at once.
        NGUISweepInfoController label = ngui_sweepInfo.GetComponent<NGUISweepInfoController>();
        label.label.text = info;
        SetState(UIState.SweepInfo);
    }

    /// <summary>
    /// 以NGUI界面为主次，其余通用弹出窗口为辅，进行显示
    /// </summary>
    /// <param name="s">指示窗口的类型。</param>
    public void SetState(UIState s)
    {
        // Nothing happens until Update has found the scene's UI camera, so calls made in the same
        // frame as a level load are dropped.
        if (otherUICamera == null) return;
        // Re-reads the room name on every state change so title labels bound to fileName stay
        // current.
        if (Database.userInfo != null) fileName = Database.userInfo.roomName;
        // Turned on for every state; only OnlyBg switches it back off.
        NGUITools.SetActive(ngui_bgWindow, true);
        int layer;
        if (s == UIState.Normal)//为清空所有界面，还原成普通状态
        {
            // 此时鼠标禁止拾取任何界面
            layer = LayerMask.NameToLayer(LayerName.Layer_15.ToString());
            // An event mask is a bitmask of layers, so 1 << layer lets this camera receive events
            // only from objects on Layer_15.
            uiCamera.eventReceiverMask = (1 << layer);
            otherUICamera.eventReceiverMask = (1 << LayerMask.NameToLayer(LayerName.Layer_18.ToString()));




            // 设置黄色背景不激活
            NGUITools.SetActive(ngui_background, false);
            if (ngui_smallBackground != null)
                NGUITools.SetActive(ngui_smallBackground, false);
            NGUITools.SetActive(ngui_newHint, false);
            NGUITools.SetActive(ngui_saveAs, false);
            NGUITools.SetActive(ngui_importPicture, false);
            NGUITools.SetActive(ngui_open, false);
            NGUITools.SetActive(ngui_renderBrowse, false);
            NGUITools.SetActive(ngui_renderStaticAndPano, false);
            NGUITools.SetActive(ngui_renderStatic, false);
            NGUITools.SetActive(ngui_renderPano, false);
            NGUITools.SetActive(ngui_renderOgg, false);
            NGUITools.SetActive(ngui_renderSubmit, false);
            NGUITools.SetActive(ngui_feedback, false);
            NGUITools.SetActive(ngui_SystemNotice, false);
            NGUITools.SetActive(ngui_noRoom, false);
            NGUITools.SetActive(ngui_about, false);
            NGUITools.SetActive(ngui_versatileMessage, false);
            NGUITools.SetActive(ngui_quitApp, false);
            NGUITools.SetActive(ngui_sweepInfo, false);
            NGUITools.SetActive(ngui_buy, false);
            // The render window is cleared here only on touch builds ("T" or "W"), which matches
            // OnTouchRender being the touch entry point.
            if (Database.isTouch == "T" || Database.isTouch == "W")
            {
                NGUITools.SetActive(ngui_render, false);
            }
            NGUITools.SetActive(ngui_netShare, false);
            NGUITools.SetActive(ngui_systemSet, false);
            ClearFileBrowser();



            Database.isScreenWindowPop = false;
            // Stops every coroutine on this component, including pending SetLayer moves from an
            // earlier popup, so none can run after the reset. It also ends snapshot and save
            // coroutines that are still running.
            this.StopAllCoroutines();
            // 按钮计数归0
            Database.nguiEventIntercept = false;

            NGUITools.SetLayer(ngui_background, layer);
            if (lastTarget != null)
                StartCoroutine(SetLayer(lastTarget, layer));
        }
		else
		{
            // Only a state with a window marks a window as open (below), so the scene keeps taking
            // input under the sweep info.
            GameObject target = null;
            switch (s)
            {
                case UIState.NewHint:
                    popTitle = "系统提示";
                    target = ngui_newHint;
                    break;
                // No title is set here; callers put it in popTitle first ("文件保存" from OnSaveHandle
                // or "文件另存" from OnSaveAs_).
                case UIState.SaveAs:
                    target = ngui_saveAs;
                    break;
                case UIState.ImportPicture:
                    popTitle = "导入户型图片";
                    target = ngui_importPicture;
                    break;
                case UIState.Open:
                    popTitle = "打开文件";
                    target = ngui_open;
                    break;
                case UIState.RenderBrowse:
                    popTitle = "查看渲染结果";
                    target = ngui_renderBrowse;
                    break;
                // RenderStatic and RenderPano share one window object and differ only in popTitle.
                case UIState.RenderStatic:
                    popTitle = "静帧渲染列表";
                    target = ngui_renderStaticAndPano;
                    break;
                case UIState.RenderPano:
                    popTitle = "全景渲染列表";
                    target = ngui_renderStaticAndPano;
                    break;
                case UIState.RenderOgg:
                    popTitle = "欣赏渲染视频";
                    target = ngui_renderOgg;
                    break;
                case UIState.RenderSubmit:
                    popTitle = "提交渲染申请";
                    target = ngui_renderSubmit;
                    break;
                case UIState.Feedback:
                    popTitle = "用户反馈";
                    target = ngui_feedback;
                    break;
                case UIState.SystemNotice:
                    popTitle = "系统公告";
                    target = ngui_SystemNotice;
                    break;
                case UIState.RenderStaticAndPano:
                    break;
                case UIState.NoRoom:
                    popTitle = "系统提示";
                    target = ngui_noRoom;
                    break;
                case UIState.About:
                    popTitle = "关于DIY系统";
                    target = ngui_about;
                    break;
                case UIState.VersatileMessage:
                    popTitle = "系统提示";
                    target = ngui_versatileMessage;
                    break;
                case UIState.Wait:
                    break;
                case UIState.QuitApp:
                    popTitle = "正在退出系统";
                    target = ngui_quitApp;
                    break;
				// Shown directly instead of through target, so the input masks and backgrounds
				// stay as they were and the scene keeps taking input.
				case UIState.SweepInfo:
					NGUITools.SetActive(ngui_sweepInfo,true);
					NGUISweepInfoController sweepInfoController = ngui_sweepInfo.GetComponent<NGUISweepInfoController>();
					sweepInfoController.OnRun();
					break;
                case UIState.Buy:
                    popTitle = "场景物品清单";
                    target = ngui_buy;
                    break;
                case UIState.Render:
                    popTitle = "渲染";
                    target = ngui_render;
                    break;
                case UIState.NetShare:
                    popTitle = "实时共享";
                    target = ngui_netShare;
                    break;
                // OnlyBg shows its own object but hides the window frame turned on at the top of
                // this method.
                case UIState.OnlyBg:
                    popTitle = "正在处理……";
                    target = ngui_onlyBg;
                    NGUITools.SetActive(ngui_bgWindow, false);
                    break;
                case UIState.SystemSet:
                    popTitle = "系统设置";
                    target = ngui_systemSet;
                    break;

                default:
                    break;
            }
            if (target != null)
            {
                // Remembered so SetState(Normal) can later move this window back to the normal
                // layer.
                lastTarget = target;
                // 分配出窗口交互层、场景层
                layer = LayerMask.NameToLayer(LayerName.Layer_17.ToString());
                uiCamera.eventReceiverMask = (1 << layer);
                // A zero mask stops the scene's UI camera from taking any events while a popup is
                // open.
                otherUICamera.eventReceiverMask = 0;

                // 设置窗口的背景层为弹出窗口交互层
                NGUITools.SetActive(ngui_background, true);
                // The move to the interaction layer waits one frame through SetLayer, after the
                // object has been activated.
                StartCoroutine(SetLayer(ngui_background, layer));

                // 设置为系统弹出标识
                Database.isScreenWindowPop = true;

                // 设置弹出窗口
                NGUITools.SetActive(target, true);
                StartCoroutine(SetLayer(target, layer));

                // 如果是触摸屏，则必须修改窗口及其中的东西的大小
                if (Database.isTouch == "T" || Database.isTouch == "W")
                {
                    // Only these three short message states switch to the small background on
                    // touch builds.
                    switch (s)
                    {
                        case UIState.VersatileMessage:
                        case UIState.NoRoom:
                        case UIState.NewHint:
                            {
                                ChangePopSize();
                            }
                            break;
                    }
                }
            }
		}
		
    }
    /// <summary>
    /// Replaces the full background with the small one on the popup layer and writes popTitle into
    /// its child named "Title".
    /// </summary>
    void ChangePopSize()
    {
        int layer = LayerMask.NameToLayer(LayerName.Layer_17.ToString());
        NGUITools.SetActive(ngui_background, false);
        NGUITools.SetActive(ngui_smallBackground, true);
        StartCoroutine(SetLayer(ngui_smallBackground, layer));
        UILabel title = ngui_smallBackground.transform.FindChild("Title").GetComponent<UILabel>();
        title.text = popTitle;
        Debug.LogError(popTitle);
    }
    /// <summary>
    /// Waits to the end of the frame before setting the layer on obj and its children; calls in the
    /// Normal branch are cancelled if StopAllCoroutines runs first.
    /// </summary>
    IEnumerator SetLayer(GameObject obj, int layer)
    {
        // 等待一帧，防止开启界面时出现问题
        yield return new WaitForEndOfFrame();
        NGUITools.SetLayer(obj, layer);
    }
    /// <summary>
    /// All objects get their layer before any is activated, so none appears for a frame on its old
    /// layer.
    /// </summary>
    IEnumerator SetLayersAndShow(List<GameObject> objs, int layer)
    {
        // 等待一帧，防止开启界面时出现问题
        yield return new WaitForEndOfFrame();
        foreach (GameObject obj in objs)
        {
            NGUITools.SetLayer(obj, layer);
        }
        foreach (GameObject obj in objs)
        {
            NGUITools.SetActive(obj, true);
        }
    }
    /// <summary>
    /// 供物体拾取的框架调用。当物体点击或选择确认框时可以调用
    /// </summary>
    /// <param name="target">拾取物体的本体对象</param>
    public void SetPopLayer(GameObject target)
    {
        // Layer_16 sits above the popup layer: the UI camera now takes input only from target, for
        // example a confirm box shown over an open window.
        int layer = LayerMask.NameToLayer(LayerName.Layer_16.ToString());
        uiCamera.eventReceiverMask = (1 << layer);
        if (target != null)
        {
            NGUITools.SetActive(target, true);
            StartCoroutine(SetLayer(target, layer));
        }
    }
    public void CancelPopLayer(GameObject target)
    {
        // Gives input back to the popup layer (Layer_17) and hides target, undoing SetPopLayer.
        int layer = LayerMask.NameToLayer(LayerName.Layer_17.ToString());
        uiCamera.eventReceiverMask = (1 << layer);
        if (target != null)
        {
            NGUITools.SetActive(target, false);
        }
    }

    /// <summary>
    /// Looks the controllers up again on each call; each stays null when the loaded scene has none,
    /// and that is how other methods tell a design scene from a view scene.
    /// </summary>
    void Refresh()
    {
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        cameraViewController = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        touchManagerScript = (TouchManagerScript)FindObjectOfType(typeof(TouchManagerScript));
    }

    void ModifyTextureByCompanyName()
    {
        // Any null array skips the whole swap and leaves every image as set in the scene.
        if (defaultImages == null || gtImages == null || elbeviaImages == null)
            return;
		
		// Starts from the default set only, then the two company checks below replace it with a
		// matching set.
		foreach (GameObject obj in defaultImages)
        {
            NGUITools.SetActive(obj, true);
        }
        foreach (GameObject obj in gtImages)
        {
            NGUITools.SetActive(obj, false);
        }
        foreach (GameObject obj in elbeviaImages)
        {
            NGUITools.SetActive(obj, false);
        }
		
		if (Database.companyName == CompanyName.ZendeZa)
        {
            foreach (GameObject obj in defaultImages)
            {
                NGUITools.SetActive(obj, false);
            }
            foreach (GameObject obj in gtImages)
            {
                NGUITools.SetActive(obj, true);
            }
        }
        if (Database.companyName == CompanyName.ELBEVIA)
        {
            foreach (GameObject obj in defaultImages)
            {
                NGUITools.SetActive(obj, false);
            }
            foreach (GameObject obj in elbeviaImages)
            {
                NGUITools.SetActive(obj, true);
            }
        }      
	}
	
    void Awake()
    {
        // Keeps this controller, the render pivot and the pano container alive across the
        // LoadLevel calls in Start and OnNewCancelSave.
        DontDestroyOnLoad(this);
        DontDestroyOnLoad(viewRenderPivot);
        DontDestroyOnLoad(panoContainer);
        // 此时鼠标禁止拾取任何界面
        uiCamera.eventReceiverMask = (1 << LayerMask.NameToLayer(LayerName.Layer_15.ToString()));

        ModifyTextureByCompanyName();

        if (logoVersionInfo != null)
            logoVersionInfo.text = "Version:" + Database.version_main;
    }

    // Use this for initialization
    void Start()
    {
        // The file browser and its jpg/png filter are ready before any ImportPicture window can be
        // opened.
        filebase = new FileBrowserBase(new FileBrowserBase.FBBFinishedCallback(fileSelectedCallback));
        filebase.Pattern = "*.jpg|*.png";

        temPath = Application.dataPath + "/tem";

        // The level name is the isTouch prefix followed by "HomeDesign", so each input mode loads
        // its own design level.
        Application.LoadLevel(Database.isTouch + "HomeDesign");

        usernameRect = new Rect(713, 5, 100, 27);
        roomnameRect = new Rect(203, 5, 200, 27);
        modelnameRect = new Rect(283, 35, 200, 27);
        // Placed from the screen bottom: at a height of 1080, suitRect.y is 680 and debugRect.y is
        // 580.
        suitRect = new Rect(100, (Screen.height - 400), 200, 100);
        debugRect = new Rect(100, (Screen.height - 500), 200, 100);

        jsonManager = this.GetComponent<JSonManager>();

        Database.commLoading = loading;

        // Reads Database.userInfo without a null check, so it has to exist by the time Start runs.
        userName = Database.userInfo.userName;
        fileName = Database.userInfo.roomName;

        NGUISeparationCustomer.ChangeLogo(ngui_logo);
        NGUISeparationCustomer.ChangeAboutLogo(ngui_aboutLogo);
        NGUISeparationCustomer.ChangeQuitAppBg(ngui_quitAppBg);
    }       // end of Start()


    void Update()
    {
        // The controllers are looked up every frame so the undo flags follow whichever scene is
        // loaded.
        Refresh();
        if (cameraDesignController != null)
        {
            // A design scene uses the StatePackage undo stack; any other scene uses the model
            // stack and the separate material stack.
            undoEnabled = HomeTypeCore.SystemUndoBase<StatePackage>.UndoEnabled(); 
			redoEnabled = HomeTypeCore.SystemUndoBase<StatePackage>.RedoEnabled();
		}	
        else
        {
            undoEnabled = HomeTypeCore.SystemUndoBase<StatePackageModel>.UndoEnabled();
            redoEnabled = HomeTypeCore.SystemUndoBase<StatePackageModel>.RedoEnabled();
            undoEnabledMat = HomeTypeCore.SystemUndoBase<StatePackageMaterial>.UndoEnabled();
            redoEnabledMat = HomeTypeCore.SystemUndoBase<StatePackageMaterial>.RedoEnabled();
        }
        undobg = !undoEnabled;
        redobg = !redoEnabled;
        undobgMat = !undoEnabledMat;
        redobgMat = !redoEnabledMat;

        // After a level change the camera reference is lost, and this lookup restores it.
        if (otherUICamera == null)
        {
            OnSceneChange(Application.loadedLevelName);
        }
    }


    /// <summary>
    /// Both open routes set curOpenFileType first and then show the same Open window.
    /// </summary>
    void OnExist()
    {
        Database.curOpenFileType = OpenFileType.Exist;
        SetState(UIState.Open);
    }

    void OnMyself()
    {
        // Listing the user's own files needs a login; otherwise the login route is taken.
        if (!Database.userInfo.isLogin)
        {
            OnLogin();
        }
        else
        {
            Database.curOpenFileType = OpenFileType.Myself;
            SetState(UIState.Open);
        }
    }


    public void OnCloseWindow()
    {
        SetState(UIState.Normal);
    }

    public void OnCloseWindowButOpen_Feedback()
    {

        // OnCloseWindow clears isScreenWindowPop through SetState(Normal), so it is set again here
        // for the message panel.
        OnCloseWindow();
        Database.isScreenWindowPop = true;
        message_Feedback.SetActive(true);
        message_Feedback.GetComponent<MessagePanelController>().StartTime();
    }

    /// <summary>
    /// Unlike the other message methods, this one does not close the current window first.
    /// </summary>
    public void OnCloseWindowButOpen_SaveAsing()
    {
        Database.popMessageWindow = true;
        Database.isScreenWindowPop = true;
        message_SaveAsing.SetActive(true);
    }

    public void OnCloseWindowButOpen_SaveAsSuccess()
    {
        OnCloseWindow();

        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_SaveAsSuccess.SetActive(true);
        message_SaveAsSuccess.GetComponent<MessagePanelController>().StartTime();
    }

    public void OnCloseWindowButOpen_SaveAsFail(string msg)
    {
        OnCloseWindow();

        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_SaveAsFail.SetActive(true);
        message_SaveAsFail.GetComponent<MessagePanelController>().StartTime();
        message_SaveAsFail.GetComponent<MessagePanelController>().SetHintInfo(msg);
    }

    public void OnCloseWindowButOpen_DeleteFile()
    {
        Database.popMessageWindow = true;

        message_DeleteFile.SetActive(true);
        // This panel calls CloseTime, where Feedback and the save-result panels call StartTime.
        message_DeleteFile.GetComponent<MessagePanelController>().CloseTime();
    }

    public void OnCloseDeleteFile_Restore()
    {
        // 保证全部消息框都是关闭的
        OnCloseWindow();

        message_DeleteFile.SetActive(false);
        // Reopens the user's own file list after the delete message closes.
        OnMyself();
    }
    public void OnDeleteFile_Fail()
    {
        message_DeleteFile.GetComponent<MessagePanelController>().SetHintInfo("删除文件失败，请重新操作！");
    }

    public void OnCloseWindowButOpen_ExitLogin()
    {
        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_ExitLogin.SetActive(true);
        message_ExitLogin.GetComponent<MessagePanelController>().CloseTime();
    }

    public void OnNetShare()
    {
        SetState(UIState.NetShare);
    }
	
	public void OnNetShare__()
    {
        SetState(UIState.NetShare);
    }


    public void OnHelp()
    {
        Application.OpenURL("http://www.help.example/help/3d001.html");
    }

    /// <summary>
    /// Does nothing when a design scene has no polygons and no view controller is present;
    /// otherwise it takes a snapshot and then runs OnNew_ by name.
    /// </summary>
    public void OnNew()
    {
        Refresh();
        if ((cameraDesignController != null && cameraDesignController.polygons.Count > 0) || cameraViewController != null)
        {
            StartCoroutine(GetSceneSnapshot("OnNew_"));
        }

    }


    void OnNew_()
    {
        // Unsaved work shows the save-or-discard prompt; saved work goes straight to the reset.
        if (!Database.userInfo.isSaved)
        {
            Database.isScreenWindowPop = true;
            SetState(UIState.NewHint);
        }
        else
        {
            OnNewCancelSave();
        }
    }


    /// <summary>
    /// Resets every piece of design state in Database, such as room identity, product data, camera
    /// pose, render cameras, stencil, floor layers and undo-related selection, and then reloads the
    /// design level.
    /// </summary>
    public void OnNewCancelSave()
    {

        SetState(UIState.Normal);

        Database.curOpenFileType = OpenFileType.Empty;

        // Marked saved so the empty new design does not trigger the unsaved-work prompt.
        Database.userInfo.isSaved = true;
        Database.userInfo.roomName = string.Empty;
        Database.userInfo.saveFileName = string.Empty;
        Database.userInfo.curSaveRoomId = string.Empty;
        Database.userInfo.xmlUrl = string.Empty;
        fileName = Database.userInfo.roomName;

        Database.pd = new ProductData();
        Database.u_cameraPosition = Vector3.zero;
        Database.u_cameraRotaion = Quaternion.identity;
        Database.u_cameraTargetPosition = Vector3.zero;

        Database.userRenderCameras.Clear();
        Database.curSelectCameraInfos = new List<int>();

        Database.stencilFileName = string.Empty;
        Database.userCubmeap = null;


        // Starts over with a single floor at the default height: one builder and floor index 0.
        Database.layerHeights = new List<float>();
        Database.layerHeights.Add(Database.defaultLayerHeight);
        Database.totalBuilder = 1;
        Database.curBuildLayer = 0;

        CameraDesignController.selected = null;

        Database.MD5List = null;

        // 清除设计硬件设备冲突检测
        Database.drs = new DynamicRelationship();

        Application.LoadLevel(Database.isTouch + "HomeDesign");
    }

    public void OnNewHopeSave()
    {
        // Makes UpdateRoomCallback run OnNewCancelSave after a successful save instead of showing
        // the success message. The snapshot taken by OnNew is reused here.
        Database.savedAndNew = true;
        SetState(UIState.Normal);
        OnSaveHandle();
    }

    void OnPop()
    {
        openBackground.SetActive(!openBackground.activeSelf);
    }

    /// <summary>
    /// handle must name a method on this component, because it is called through Invoke after the
    /// capture.
    /// </summary>
    IEnumerator GetSceneSnapshot(string handle)
    {
        Refresh();

        // Turns off the UI cameras so the capture shows only the scene; the returned array tells
        // ShowUIs which ones to turn back on.
        Camera[] cs = HideUIs();
        
        bool showGrid = false;
        bool showMeasure = false;
        bool showStencil = false;
        // 如果是设计场景，则要把多余的附属物去掉
        if (cameraDesignController != null)
        {
            showGrid = cameraDesignController.showGrid;
            cameraDesignController.showGrid = false;
            // 有测量也要隐藏
            if (Database.showMeasure)
            {
                showMeasure = Database.showMeasure;
                cameraDesignController.OnShowMeasure();
            }
        }

        StencilManager stencilManager = FindObjectOfType<StencilManager>();
        if (stencilManager != null)
        {
            showStencil = stencilManager.IsStencilShow();
            if (showStencil)
                stencilManager.OnShowHide();
        }

        // Waits for the end of the frame so the screen read sees the frame drawn without UI, grid,
        // measure or stencil.
        yield return new WaitForEndOfFrame();

        // The bytes stay in Database.sceneSnapshot and are later sent as the smallPicture field of
        // a save.
        Database.sceneSnapshot = HomeTypeCore.Utility.ReadScreen(Database.snapshotWidth);

        ShowUIs(cs);

        // Puts back the grid, measure and stencil states saved above, so the user sees no change
        // after the capture.
        if (cameraDesignController != null)
        {
            cameraDesignController.showGrid = showGrid;
            if (showMeasure)
                cameraDesignController.OnShowMeasure();
        }
        if (stencilManager != null && showStencil)
        {
            stencilManager.OnShowHide();
        }

        if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
        {
            try
            {
                string thisname = "aaaa.png";
                using (FileStream cache = new FileStream("d:/" + thisname, FileMode.Create))
                {
                    cache.Write(Database.sceneSnapshot, 0, Database.sceneSnapshot.Length);
                    cache.Close();
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        Invoke(handle, 0f);
    }

    /// <summary>
    /// Looks for each UI root by name and disables its child "Camera"; a missing root or camera is
    /// just left out of the result.
    /// </summary>
    Camera[] HideUIs()
    {
        GameObject ui1 = GameObject.Find("UI_Comm_Root");
        GameObject ui2 = GameObject.Find("UI_Design_Root");
        GameObject ui4 = GameObject.Find("UI_View_Root");
        List<Camera> c = new List<Camera>();
        Camera c1 = SetCameraHide(ui1);
        if (c1 != null)
        {
            c.Add(c1);
        }
        Camera c2 = SetCameraHide(ui2);
        if (c2 != null)
        {
            c.Add(c2);
        }
        Camera c4 = SetCameraHide(ui4);
        if (c4 != null)
        {
            c.Add(c4);
        }
        return c.ToArray();
    }

    Camera SetCameraHide(GameObject obj)
    {
        Camera c = null;
        if (obj != null && obj.transform.FindChild("Camera") != null)
        {
            c = obj.transform.FindChild("Camera").camera;
            if (c != null)
            {
                c.enabled = false;
            }
        }
        return c;
    }

    void ShowUIs(Camera[] cs)
    {
        // Re-enables only the cameras that HideUIs disabled.
        if (cs == null) return;
        foreach (Camera c in cs)
        {
            c.enabled = true;
        }
    }

    public void OnSave_()
    {
        // Nothing to save shows the NoRoom prompt, and the snapshot is not taken.
        if (!Utility.HasContent())
        {
            SetState(UIState.NoRoom);
            return;
        }
        else
        {
            Database.savedAndNew = false;
            OnSave();
        }
    }

    void OnSave()
    {
        StartCoroutine(GetSceneSnapshot("OnSaveHandle"));
    }
    /// <summary>
    /// Picks one of three routes: a room already on the server is updated in place, a logged-in
    /// user gets the save-as window, and anyone else is sent to OnLogin.
    /// </summary>
    void OnSaveHandle()
    {
        Database.debugInfo = "Database.userInfo.curSaveRoomId = " + Database.userInfo.curSaveRoomId;
        if (Database.userInfo.curSaveRoomId != string.Empty)
        {
            if (!Database.userInfo.isSaved)
            {
                // A file opened with notSaveOpenFile set cannot be overwritten, so a warning is
                // shown instead of sending a request.
                if (!Database.notSaveOpenFile)
                {
                    // The loading indicator is started here, before the request coroutine;
                    // UpdateRoomCallback makes the matching OnChange call.
                    Database.commLoading.OnChange(1, " ");
                    StartCoroutine(StartDirectSave());
                }
                else
                {
                    v_joy = false;
                    v_angry = false;
                    v_warn = true;
                    v_message = "不能覆盖原文件！";
                    v_returnState = UIState.Normal;
                    v_cancelbutton = false;
                    // SetState(Normal) clears any open window before the message is shown.
                    SetState(UIState.Normal);
                    SetState(UIState.VersatileMessage);
                }
            }
            else
            {
                // When the room has no unsaved changes, no request is sent.
                Debug.LogError("No Save");
            }
        }

        // 如果当前未打开过云端文件，但是已经历过登陆
        else if (Database.userInfo.isLogin)
        {
            // 直接打开文件保存界面
            popTitle = "文件保存";
            OnSaveAs();
        }
        // 如果还没登录，则先跳转到登陆界面
        else
        {
            OnLogin();
        }
    }
    IEnumerator StartDirectSave()
    {
        // Starts one frame later so the loading indicator set just before can show.
        yield return new WaitForEndOfFrame();
        if (jsonManager != null)
        {
            try
            {
                WWWForm form = new WWWForm();
                form.AddField("tradeId", Database.tradeId_updateRoom);
                form.AddField("roomId", Database.userInfo.curSaveRoomId);
                // The furniture and roomArea fields are computed by Utility and Database; roomArea
                // uses the "f2" format, so 85.5 becomes "85.50".
                form.AddField("furniture", Utility.IsFurniture());//是否为物品
                form.AddField("roomArea", Database.homeArea.ToString("f2"));
                // A design scene supplies its own XML; otherwise the XML is built from Database.pd
                // polygons as a D3 scene.
                if (cameraDesignController != null)
                {
                    XmlDocument doc = cameraDesignController.GetXmlDocument();
                    form.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }
                else
                {
                    XmlDocument doc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
                    form.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }
                form.AddField("smallPicture", System.Convert.ToBase64String(Database.sceneSnapshot));

                startSaveTimer = true;
                saveTime = Time.time;

                // The callback name is a string, so renaming UpdateRoomCallback breaks the save
                // reply.
                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "UpdateRoomCallback"));
            }
            catch (System.Exception e)
            {
                // A failure while building the form only sets debugInfo; no message is shown to
                // the user.
                Database.debugInfo = e.ToString();
            }
        }
    }// end of StartDirectSave()

    void UpdateRoomCallback()
    {
        Database.commLoading.OnChange(1, string.Empty);
        startSaveTimer = false;

        // Success means the response's retCode field, read as a string, equals respond_success;
        // anything else, including no data, is a failure.
        if (jsonManager != null && jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            if (Database.savedAndNew)
            {
                OnNewCancelSave();
            }
            else
            {
                v_joy = true;
                v_angry = false;
                v_warn = false;
                v_message = "保存成功！";
                v_returnState = UIState.Normal;
                v_cancelbutton = false;
                SetState(UIState.VersatileMessage);

                // isSaved is only set on success, so after a failed save a later save request can
                // still be sent.
                Database.userInfo.isSaved = true;
            }
        }
        else
        {
            string rmessage;
            // The server's retMsg is used when there is a response, and a fixed network-failure
            // text otherwise.
            if (jsonManager.jsonData != null)
                rmessage = jsonManager.jsonData[Database.retMsg].ToString();
            else
                rmessage = "网络故障。";
            v_joy = false;
            v_angry = true;
            v_warn = false;
            v_message = "保存失败！" + rmessage;
            v_returnState = UIState.Normal;
            v_cancelbutton = false;
            SetState(UIState.VersatileMessage);
        }

    }


    public void OnSaveAs_()
    {
        if (!Utility.HasContent())
        {
            SetState(UIState.NoRoom);
            return;
        }
        Database.savedAndNew = false;
        popTitle = "文件另存";
        OnSaveAs();
    }
    // end of OnSaveAs_()

    void OnSaveAs()
    {
        StartCoroutine(GetSceneSnapshot("OnSaveAsHandle"));
    }

    /// <summary>
    /// The province/city selector's default flag is copied to the save-as window before it is
    /// shown.
    /// </summary>
    void OnSaveAsHandle()
    {
        ngui_saveAs.GetComponent<NGUIProvinceCityAreaController>().useDefault = Database.useDefault;

        if (Database.userInfo.isLogin)
        {
            SetState(UIState.SaveAs);
        }
        else
        {
            OnLogin();
        }
    }
    // end of OnSaveAsHandle_()

    public void OnLogin()
    {
    }

    void OnExitLogin()
    {
        OnCloseWindowButOpen_ExitLogin();
    }

    /// <summary>
    /// Sends the logout request; the local credentials are cleared only in OnExitLoginCallback.
    /// </summary>
    void OnConfirmExitLogin()
    {
        openBackground.SetActive(false);

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_userLogout);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnExitLoginCallback"));
    }// end of OnConfirmExitLogin()

    void OnExitLoginCallback()
    {
        // Clears the stored user name, password and session id and marks the user logged out, then
        // swaps the login and logout buttons.
        Database.userInfo.userName = string.Empty;
        Database.userInfo.passworld = string.Empty;
        Database.userInfo.jsessionid = string.Empty;
        Database.userInfo.isLogin = false;

        OnCloseWindow();
        loginButton.SetActive(true);
        exitLoginButton.SetActive(false);
    }// end of OnExitLoginCallback()

    void OnCancelExitLogin()
    {
        OnCloseWindow();
    }

    // 撤销
    public void OnUndo()
    {
        // The same scene test as Update: a design scene uses StatePackage, otherwise
        // StatePackageModel.
        if (cameraDesignController != null)
        {
            HomeTypeCore.SystemUndoBase<StatePackage>.Undo(); 
        } 
        else
        {
            HomeTypeCore.SystemUndoBase<StatePackageModel>.Undo();
        }
    }

    public void OnRedo()
    {
        if (cameraDesignController != null)
        {
            HomeTypeCore.SystemUndoBase<StatePackage>.Redo(); 
        } 
        else
        {
            HomeTypeCore.SystemUndoBase<StatePackageModel>.Redo();
        }
    }

    /// <summary>
    /// Material undo and redo always use their own stack, whatever the scene.
    /// </summary>
    public void OnUndoMat()
    {
        HomeTypeCore.SystemUndoBase<StatePackageMaterial>.Undo();
    }
    public void OnRedoMat()
    {

        HomeTypeCore.SystemUndoBase<StatePackageMaterial>.Redo();
    }

    public void OnUser()
    {
        SetState(UIState.Feedback);
    }

    void OnGroup()
    {
        Database.xmlManager.SaveGroup();
    }


    // 显示触摸屏独有的窗口
    public void OnTouchRender()
    {
        SetState(UIState.Render);
    }

    // PC端渲染操作函数
    public void OnRender()
    {
        StartCoroutine(GetSceneSnapshot("OnRender__"));
    }



    public void OnRender__()
    {
        SetState(UIState.RenderSubmit);
    }

    public void OnExitApplication()
    {
        // 如果是使用非密码的登录方式，则按正常方式退出即可
        if (!Database.closeUsePassword)
            CommQuit();
    }

    void OnApplicationQuit()
    {
    } // end of OnApplicationQuit()

    // PC端点击进入渲染查询界面，完成寻找渲染结果的目的
    public void OnRenderQuery()
    {
        // 先关闭其他窗口
        OnCloseWindow();

        openBackground.SetActive(false);
        // Toggled directly rather than through SetState, so the event masks and background are not
        // changed.
        popRenderQueryWindow.SetActive(!popRenderQueryWindow.activeSelf);
        Database.isScreenWindowPop = true;
        if (droplist_class != null) droplist_class.SetActive(false);
    }

    // Test Begin 测试使用
    public void ImportPicture()
    {
        SetState(UIState.ImportPicture);
    }
    public void fileSelectedCallback(string path)
    {
    }
    /// <summary>
    /// Always destroys child 0: DestroyImmediate removes it at once and the next child moves down
    /// to index 0. The count is read before the loop.
    /// </summary>
    void ClearFileBrowser()
    {
        UIGrid uigrid = ngui_filePanel.GetComponent<UIGrid>();
        if (uigrid != null)
        {
            int count = ngui_filePanel.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                DestroyImmediate(ngui_filePanel.transform.GetChild(0).gameObject);
            }
        }
        uigrid.repositionNow = true;
    }
    /// <summary>
    /// Clears the current preview, then lists either the current directory or, when directories or
    /// files is null, the drive list as the root. popTitle is updated to show where the browser is.
    /// </summary>
    void CreateFileBrowser(string[] directories, string[] files)
    {
        currentPreivew = string.Empty;
        // 如果选中预览，则清空
        SetTexture(null);

        UIGrid uigrid = ngui_filePanel.GetComponent<UIGrid>();
        if (uigrid != null)
        {
            if (directories != null && files != null)
            {
                // Directory items are numbered first and file items continue after them: with 3
                // directories, the files start at itemIndex 3.
                int index = CreateFileBorwserIcon(directories, (int)FileBrowserBase.Icon.Directory, 0);
                CreateFileBorwserIcon(files, (int)FileBrowserBase.Icon.File, index);
                popTitle = "导入户型图片 " + filebase.CurrentDirectory;
            }
            else
            {
                CreateFileBorwserIcon(filebase.Drives, (int)FileBrowserBase.Icon.Driver, 0);
                popTitle = "导入户型图片 我的电脑";
            }
        }
        uigrid.repositionNow = true;
    }
    /// <summary>
    /// Adds one icon item per name under ngui_filePanel and wires its click and double-click
    /// handlers. It returns the number of items added, which the next call uses as its index
    /// offset.
    /// </summary>
    int CreateFileBorwserIcon(string[] contents, int icon, int indexOffset)
    {
        int count = 0;
        foreach (string name in contents)
        {
            GameObject obj = NGUITools.AddChild(ngui_filePanel, Resources.Load(iconPath) as GameObject);

            // 文本
            UILabel label = obj.GetComponentInChildren<UILabel>();
            label.text = name;

            // 图片
            UISprite sprite = obj.GetComponentInChildren<UISprite>();
            sprite.spriteName = iconFiles[icon];

            // 点击
            UIEventListener uievent = obj.GetComponent<UIEventListener>();
            uievent.onDoubleClick += OnBorwserItemDoubleClick;
            uievent.onClick += OnBorwserItemClick;

            NGUIListItemInfo info = obj.GetComponentInChildren<NGUIListItemInfo>();
            // The item keeps only the bare name; click handlers join it with
            // filebase.CurrentDirectory.
            info.path = name;
            info.icon = icon;
            info.itemIndex = count + indexOffset;

            count++;
        }
        return count;
    }
    public void ReturnDirectories()
    {
        selectFilePath = string.Empty;

        // The list is rebuilt only when filebase reports it moved up a level.
        if (filebase.ReturnDirectory())
        {
            ClearFileBrowser();
            CreateFileBrowser(filebase.Directories, filebase.Files);
        }
    }


    void OnBorwserItemDoubleClick(GameObject obj)
    {
        NGUIListItemInfo info = obj.GetComponentInChildren<NGUIListItemInfo>();
        // Double-clicking a file copies it, applies it as the picture at once and closes the
        // window; double-clicking a directory or drive opens it.
        if (info.icon == (int)FileBrowserBase.Icon.File)
        {
            // 加载读取出的文件
            currentPreivew = GetTargetPath(filebase.CurrentDirectory + "\\" + info.path);
            OnSelectPicture();
        }
        else
        {
            // In the drive list the name is already the full path. Otherwise a backslash is added
            // unless the only backslash is the first character.
            string dir = filebase.CurrentDirectory == string.Empty ? string.Empty :
                filebase.CurrentDirectory.LastIndexOf("\\") == 0 ? filebase.CurrentDirectory : filebase.CurrentDirectory + "\\";
            string nextdir = dir + info.path;
            // Collapses a doubled separator: "C:\" plus "\" plus "Users" gives "C:\\Users", which
            // becomes "C:\Users".
            nextdir = nextdir.Replace("\\\\", "\\");
            Debug.Log(nextdir);

            filebase.IntoDirectory(nextdir);

            ClearFileBrowser();
            CreateFileBrowser(filebase.Directories, filebase.Files);
        }
    }
    /// <summary>
    /// A single click clears the preview and the stored path first, so only a picture that loads
    /// fully becomes the current preview.
    /// </summary>
    void OnBorwserItemClick(GameObject obj)
    {
        SetTexture(null);
        currentPreivew = string.Empty;
        selectFilePath = string.Empty;

        NGUIListItemInfo info = obj.GetComponentInChildren<NGUIListItemInfo>();
        if (info.icon == (int)FileBrowserBase.Icon.File)
        {
            string nextdir = filebase.CurrentDirectory + "\\" + info.path;
            StartCoroutine(LoadPreviewPicture(nextdir));
        }
    }

    string GetTargetPath(string path)
    {
        try
        {
            FileInfo fileInfo = new FileInfo(path);
            string targetPath = temPath + fileInfo.Extension;
            System.IO.File.Copy(path, targetPath, true);
            selectFilePath = path;
            return "file://" + targetPath.Replace("\\", "/");
        }
        catch
        {
            return string.Empty;
        }
    }


    IEnumerator LoadPreviewPicture(string path)
    {
        string url = GetTargetPath(path);
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.texture != null)
        {
            SetTexture(www.texture);
            // currentPreivew is set only after the texture loads, and OnSelectPicture needs it to
            // be non-empty.
            currentPreivew = url;
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    void SetTexture(Texture2D tex)
    {
        ngui_Preview.mainTexture = tex;
        if (tex != null)
            ngui_Preview.transform.localScale = Utility.ScalePicture(tex.width, tex.height, 1.8f, 2f);
        // Runs on every call, including the clearing call with null, so a replaced preview texture
        // can be freed.
        Resources.UnloadUnusedAssets();
    }


    public void OnSelectPicture()
    {
        StencilManager stencilManager = FindObjectOfType<StencilManager>();
        if (stencilManager != null)
        {
            // Needs a StencilManager in the scene and a loaded preview; otherwise the window stays
            // open.
            if (currentPreivew != string.Empty)
            {
                stencilManager.OnSelectPicture(currentPreivew);
                OnCloseWindow();
                CameraDesignController cameraDesignController = FindObjectOfType<CameraDesignController>();
                // The grid is turned off so it does not cover the imported picture.
                if (cameraDesignController != null)
                    cameraDesignController.showGrid = false;
            }
        }
    }
    // Test end

    // Test Begin

    public void OnOpenChange(GameObject obj)
    {
        ngui_open.GetComponent<NGUIProvinceCityAreaController>().useDefault = Database.useDefault;

        // 如果切换
        string sel = obj.GetComponent<UIPopupList>().value;
        if (sel == "我的房间")
        {
            OnMyself();
        }
        else
        {
            OnExist();
        }
    }


    public void OnTouchOpenChange(string sel)
    {
        ngui_open.GetComponent<NGUIProvinceCityAreaController>().useDefault = Database.useDefault;

        // 如果切换
        if (sel == "Myself")
        {
            OnMyself();
        }
        else
        {
            OnExist();
        }
    }
    // Test end

    public void OnRenderBrowse()
    {
        Database.isNewRenderResult = false;
        showResult = false;
        SetState(UIState.RenderBrowse);
    }

    public void OnAbout()
    {
        SetState(UIState.About);
    }

    public void OnSystemNotice()
    {
        SetState(UIState.SystemNotice);
    }

    public void OnBuy()
    {
        SetState(UIState.Buy);
    }

    /// <summary>
    /// Fills the shared message fields with a warning and a cancel button. QuitApp is set as the
    /// return state and is used after the user confirms.
    /// </summary>
    public void CommQuit()
    {
        // 复位告诉原因的窗口
        v_joy = false;
        v_angry = false;
        v_warn = true;
        v_message = "退出系统后，所有场景设计内容都将丢失！是否确认退出？";
        v_returnState = UIState.QuitApp;
        v_cancelbutton = true;
        SetState(UIState.VersatileMessage);
    }

    // 打开系统设置界面
    public void SetSystem()
    {
        Debug.Log("OK");
        SetState(UIState.SystemSet);
    }

    /// <summary>
    /// Raised by OnPanoReturnEvent with this controller as sender; without subscribers nothing
    /// happens.
    /// </summary>
    public event ReturnEventHandler PanoReturnEvent;
    public void OnPanoReturnEvent()
    {
        if (PanoReturnEvent != null)
        {
            PanoReturnEvent(this);
        }
    }
    public delegate void ReturnEventHandler(object sender);

}
