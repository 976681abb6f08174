// Scene "<isTouch>UI_Comm": the UI hub NGUICommUIController on "UI_Comm_Root" (kept across scenes with
// the JSonManager and the error log NGUILogManager beside it), its UI camera "Camera", the top menu
// ("Topmenu", or "T_Topmenu" in touch builds) with the log-in/log-out buttons (a signed-in user sees
// log-out), the toolbar buttons, the plan buttons (new, save, save as, open shared or own plans) and the
// version label, the loading bar that becomes Database.commLoading, and the popup windows SetState
// shows: notices, feedback, about, settings, the message with its countdown, the quit window, the
// new-plan hint, save-as (NGUISaveAsWindow), open (NGUISelectHomeTypeWindow, with its delete
// confirmation), the NoRoom message, the render windows with the panorama's pivot and cube
// (UICommRender), and the shared walk-through rooms (NGUINetShareController).
using UnityEngine;
using HomeTypeCore;

namespace Player.Scenes
{
    public static class UICommScene
    {
        public const string Name = "UI_Comm";

        public static void Build()
        {
            int normal = SceneKit.LayerOf(LayerName.Layer_15);
            int mask = SceneKit.Mask(LayerName.Layer_15, LayerName.Layer_16, LayerName.Layer_17);
            GameObject root = SceneKit.UIRootObject("UI_Comm_Root", normal, mask, out UICamera uiCamera);
            // CameraDesignController.Awake switches this camera on.
            uiCamera.camera.enabled = false;
            SceneKit.Add<JSonManager>(root);
            SceneKit.Add<NGUILogManager>(root);
            NGUICommUIController c = SceneKit.Add<NGUICommUIController>(root);
            c.uiCamera = uiCamera;

            GameObject top = SceneKit.Child(root, Database.isTouch == "T" || Database.isTouch == "W" ? "T_Topmenu" : "Topmenu");
            c.top = top;
            c.loginButton = SceneKit.Button(top, "Login", c, "OnLogin").gameObject;
            c.loginButton.SetActive(false);
            c.exitLoginButton = SceneKit.Button(top, "ExitLogin", c, "OnExitLogin").gameObject;
            SceneKit.Button(top, "SystemNotice", c, "OnSystemNotice");
            SceneKit.Button(top, "Feedback", c, "OnUser");
            SceneKit.Button(top, "About", c, "OnAbout");
            SceneKit.Button(top, "SystemSet", c, "SetSystem");
            SceneKit.Button(top, "Help", c, "OnHelp");
            SceneKit.Button(top, "Exit", c, "OnExitApplication");
            c.ngui_logo = SceneKit.Sprite(top, "Logo", 200, 60).gameObject;
            c.logoVersionInfo = SceneKit.Label(top, "Version", "");
            SceneKit.Button(top, "New", c, "OnNew");
            SceneKit.Button(top, "Save", c, "OnSave_");
            SceneKit.Button(top, "SaveAs", c, "OnSaveAs_");
            SceneKit.Button(top, "Exist", c, "OnExist");
            SceneKit.Button(top, "Myself", c, "OnMyself");
            SceneKit.Button(top, "NetShare", c, "OnNetShare");
            c.openBackground = SceneKit.Hidden(top, "OpenBackground");
            c.popRenderQueryWindow = SceneKit.Hidden(top, "RenderQuery");
            c.fileListController = SceneKit.Add<FileListController>(SceneKit.Child(top, "FileList"));
            c.undoContainerMat = SceneKit.Child(top, "MaterialUndoContainer");

            c.loading = SceneKit.Loading(root, "UI_Loading");

            // The frame and backgrounds of the popups.
            c.ngui_bgWindow = SceneKit.Hidden(root, "BgWindow");
            c.ngui_background = SceneKit.Hidden(root, "Background");
            c.ngui_smallBackground = SceneKit.Hidden(root, "SmallBackground");
            SceneKit.Label(c.ngui_smallBackground, "Title", "");

            // The popup windows (SetState): hidden until shown.
            c.ngui_newHint = SceneKit.Hidden(root, "NewHint");
            SceneKit.Button(c.ngui_newHint, "Save", c, "OnNewHopeSave");
            SceneKit.Button(c.ngui_newHint, "NotSave", c, "OnNewCancelSave");
            SceneKit.Button(c.ngui_newHint, "Cancel", c, "OnCloseWindow");
            c.ngui_saveAs = SaveAs(Region(SceneKit.Hidden(root, "SaveAs")));
            c.ngui_importPicture = ImportPictureWindow(c, root);
            c.ngui_open = Open(Region(SceneKit.Hidden(root, "Open")));
            UICommRender.Build(c, root);
            c.ngui_feedback = Feedback(root);
            c.ngui_SystemNotice = Notices(root);
            c.ngui_noRoom = SceneKit.Hidden(root, "NoRoom");
            SceneKit.Button(c.ngui_noRoom, "OK", c, "OnCloseWindow");
            c.ngui_about = About(root);
            c.ngui_aboutLogo = SceneKit.Sprite(c.ngui_about, "Logo", 300, 100).gameObject;
            c.ngui_versatileMessage = SceneKit.Hidden(root, "VersatileMessage");
            NGUIVMController vm = SceneKit.Add<NGUIVMController>(c.ngui_versatileMessage);
            SceneKit.Button(c.ngui_versatileMessage, "OK", vm, "OnReturn");
            SceneKit.Button(c.ngui_versatileMessage, "Cancel", vm, "OnCancel");
            c.ngui_quitApp = SceneKit.Hidden(root, "QuitApp");
            SceneKit.Add<NGUIQuitApp>(c.ngui_quitApp);
            c.ngui_quitAppBg = SceneKit.Sprite(c.ngui_quitApp, "Background", 800, 500).gameObject;
            c.ngui_sweepInfo = SceneKit.Hidden(root, "SweepInfo");
            NGUISweepInfoController sweep = SceneKit.Add<NGUISweepInfoController>(c.ngui_sweepInfo);
            sweep.scale = SceneKit.Add<TweenScale>(c.ngui_sweepInfo);
            EventDelegate.Add(sweep.scale.onFinished, new EventDelegate(sweep, "OnFinished"));
            sweep.label = SceneKit.Label(c.ngui_sweepInfo, "Label", "");
            c.ngui_buy = UICommBuy.Build(c, root);
            c.ngui_render = SceneKit.Hidden(root, "Render");
            c.ngui_netShare = NetShare(root);
            c.ngui_onlyBg = SceneKit.Hidden(root, "OnlyBg");
            c.ngui_systemSet = SystemSet(root);

            // Count-down messages: MessagePanelController closes its parent's window.
            c.message_Feedback = Message(root, "Message_Feedback");
            c.message_SaveAsing = Message(root, "Message_SaveAsing");
            c.message_SaveAsSuccess = Message(root, "Message_SaveAsSuccess");
            c.message_SaveAsFail = Message(root, "Message_SaveAsFail");
            c.message_DeleteFile = Message(root, "Message_DeleteFile");
            c.message_ExitLogin = Message(root, "Message_ExitLogin");
            SceneKit.Button(c.message_ExitLogin, "OK", c, "OnConfirmExitLogin");
            SceneKit.Button(c.message_ExitLogin, "Cancel", c, "OnCancelExitLogin");

            SceneKit.Activate(root);
        }

        /// The notice list: its rows (UI_ProclamationItem) and page buttons.
        static GameObject Notices(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "SystemNotice");
            NGUISystemNoticeController n = SceneKit.Add<NGUISystemNoticeController>(window);
            SceneKit.PagedList(window, out n.listContainer, out n.pageContainer);
            return window;
        }

        /// NGUINetShareController: the room list (rows of Net_RoomList), the button that fetches it, the
        /// name of a new room with the button that creates it (OnSubmit), and the button that joins the
        /// ticked room.
        static GameObject NetShare(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "NetShare");
            NGUINetShareController n = SceneKit.Add<NGUINetShareController>(window);
            n.listContainer = SceneKit.Child(window, "List");
            SceneKit.Add<UIGrid>(n.listContainer);
            SceneKit.Button(window, "GetLists", n, "OnGetLists");
            SceneKit.Button(window, "Create", n, "OnSubmit", SceneKit.InputField(window, "RoomName"));
            SceneKit.Button(window, "Join", n, "OnJoin");
            return window;
        }

        /// The feedback form: its submit button sends the three fields' values (OnSubmitFeedback).
        static GameObject Feedback(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "Feedback");
            NGUIFeedbackController f = SceneKit.Add<NGUIFeedbackController>(window);
            SceneKit.Button(window, "Submit", f, "OnSubmitFeedback",
                SceneKit.InputField(window, "Content"), SceneKit.InputField(window, "Name"), SceneKit.InputField(window, "Contact"));
            return window;
        }

        /// The about window's labels; their scene text is the prefix NGUIAboutController appends to.
        static GameObject About(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "About");
            NGUIAboutController a = SceneKit.Add<NGUIAboutController>(window);
            a.version_main = SceneKit.Label(window, "VersionMain", "");
            a.version_help = SceneKit.Label(window, "VersionHelp", "");
            a.mCode = SceneKit.Label(window, "MachineCode", "");
            a.sCode = SceneKit.Label(window, "LicenceCode", "");
            a.validTime = SceneKit.Label(window, "ValidTime", "");
            a.server = SceneKit.Label(window, "Server", "");
            return window;
        }

        /// The admin settings: four toggles, the password, and the buttons that submit them or exit.
        static GameObject SystemSet(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "SystemSet");
            NGUISystemSetController s = SceneKit.Add<NGUISystemSetController>(window);
            s.notSaveOpenFile = SceneKit.Toggle(window, "NotSaveOpenFile");
            s.closeUsePassword = SceneKit.Toggle(window, "CloseUsePassword");
            s.hideRenderCameraIcon = SceneKit.Toggle(window, "HideRenderCameraIcon");
            s.notEditRenderCamera = SceneKit.Toggle(window, "NotEditRenderCamera");
            s.pass = SceneKit.InputField(window, "Password");
            SceneKit.Button(window, "OK", s, "OnSubmit", s.pass);
            SceneKit.Button(window, "Exit", s, "OnExit", s.pass);
            return window;
        }

        /// The picture import window (NGUIImportPictureController): the file list in a scroll view with its
        /// bar, the preview, and the buttons that go up a folder and take the previewed picture.
        static GameObject ImportPictureWindow(NGUICommUIController c, GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "ImportPicture");
            NGUIImportPictureController ip = SceneKit.Add<NGUIImportPictureController>(window);
            GameObject view = SceneKit.Child(window, "ScrollView");
            SceneKit.Add<UIPanel>(view);
            ip.scrollView = SceneKit.Add<UIScrollView>(view);
            c.ngui_filePanel = ip.listContainer = SceneKit.Child(view, "FilePanel");
            SceneKit.Add<UIGrid>(c.ngui_filePanel);
            ip.bar = SceneKit.Add<UIScrollBar>(SceneKit.Child(window, "ScrollBar"));
            c.ngui_Preview = ip.previewTexture = SceneKit.Add<UITexture>(SceneKit.Child(window, "Preview"));
            SceneKit.Button(window, "Return", ip, "OnReturnDirectories");
            SceneKit.Button(window, "OK", ip, "OnSelectPicture");
            return window;
        }

        /// The province, city and district lists; choosing in one calls its OnSelect handler.
        static GameObject Region(GameObject window)
        {
            NGUIProvinceCityAreaController r = SceneKit.Add<NGUIProvinceCityAreaController>(window);
            r.pList = SceneKit.Popup(window, "Province", r, "OnSelectProvince");
            r.cList = SceneKit.Popup(window, "City", r, "OnSelectCity");
            r.aList = SceneKit.Popup(window, "Area", r, "OnSelectArea");
            return window;
        }

        /// NGUISaveAsWindow: the name and estate inputs, the radio tables of type, style, space and
        /// sharing (named as OnToggleChange reads them) filled from the radio button prefab, the four
        /// panels it switches, and its buttons; Save hands OnSaveAs the inputs and the region keys.
        static GameObject SaveAs(GameObject window)
        {
            NGUISaveAsWindow w = SceneKit.Add<NGUISaveAsWindow>(window);
            GameObject normal = SceneKit.Child(window, "PanelNormal");
            w.roomInput = SceneKit.InputField(normal, "RoomName");
            w.estateInput = SceneKit.InputField(normal, "Estate");
            UIInput describe = SceneKit.InputField(normal, "Describe");
            UIToggle android = SceneKit.Toggle(normal, "Android");
            w.roomType = Radios(normal, "PanelRoomType");
            w.roomStyle = Radios(normal, "PanelRoomStyle");
            w.roomSpace = Radios(normal, "PanelRoomSpace");
            w.authority = Radios(normal, "PanelRoomAuthority");
            GameObject radio = SceneKit.Root("UI_RadioButton");
            SceneKit.Add<BoxCollider>(radio);
            SceneKit.Add<UIToggle>(radio);
            SceneKit.Label(radio, "Label", "");
            w.radioButton = SceneKit.Prefab(radio);
            NGUIProvinceCityAreaController r = window.GetComponent<NGUIProvinceCityAreaController>();
            SceneKit.Button(normal, "Save", w, "OnSaveAs").onClick[0].parameters = new EventDelegate.Parameter[]
            {
                SceneKit.Field(w.roomInput, "value"), SceneKit.Field(w.estateInput, "value"), SceneKit.Field(r, "curProvinceKey"),
                SceneKit.Field(r, "curCityKey"), SceneKit.Field(r, "curAreaKey"), SceneKit.Field(describe, "value"), SceneKit.Field(android, "value")
            };
            SceneKit.Button(normal, "Cancel", w, "OnCancel");
            SceneKit.Child(window, "PanelWait");
            SceneKit.Button(SceneKit.Child(window, "PanelSucceed"), "OK", w, "OnIKnowSucceed");
            SceneKit.Button(SceneKit.Child(window, "PanelFail"), "OK", w, "OnIKnow");
            return window;
        }

        internal static UIPanel Radios(GameObject parent, string name)
        {
            GameObject go = SceneKit.Child(parent, name);
            SceneKit.Add<UITable>(go);
            return SceneKit.Add<UIPanel>(go);
        }

        /// NGUISelectHomeTypeWindow: the shared and own tabs, the type, style and space lists, address
        /// and keyword with the search button, the item grid, the page codes, open and delete, and the
        /// delete confirmation.
        static GameObject Open(GameObject window)
        {
            NGUISelectHomeTypeWindow w = SceneKit.Add<NGUISelectHomeTypeWindow>(window);
            w.all = Tab(window, "Exist", w);
            w.my = Tab(window, "Myself", w);
            w.typeList = SceneKit.Add<UIPopupList>(SceneKit.Child(window, "Type"));
            w.styleList = SceneKit.Add<UIPopupList>(SceneKit.Child(window, "Style"));
            w.spaceList = SceneKit.Add<UIPopupList>(SceneKit.Child(window, "Space"));
            w.addressInput = SceneKit.InputField(window, "Address");
            w.keyInput = SceneKit.InputField(window, "Keyword");
            SceneKit.Button(window, "Search", w, "OnSearch").onClick[0].parameters = new EventDelegate.Parameter[]
            {
                SceneKit.Field(w.addressInput, "value"), SceneKit.Field(w.keyInput, "value")
            };
            w.listContainer = SceneKit.Child(window, "List");
            SceneKit.Add<UIGrid>(w.listContainer);
            w.pageContainer = SceneKit.Child(window, "Pages");
            SceneKit.Add<UITable>(w.pageContainer);
            SceneKit.Button(window, "Open", w, "OnSelectHome");
            w.deleteFileButton = SceneKit.Button(window, "Delete", w, "OnExpectDelete").gameObject;
            w.panelDelete = SceneKit.Hidden(window, "PanelDelete");
            SceneKit.Button(w.panelDelete, "OK", w, "OnDelete");
            SceneKit.Button(w.panelDelete, "Cancel", w, "OnCancelDelete");
            return window;
        }

        /// A tab of the open window: one of a radio pair whose change calls OnTypeChange with itself.
        static UIToggle Tab(GameObject window, string name, NGUISelectHomeTypeWindow w)
        {
            UIToggle t = SceneKit.Toggle(window, name, w, "OnTypeChange");
            t.group = OpenTabs;
            return t;
        }

        const int OpenTabs = 4;

        static GameObject Message(GameObject root, string name)
        {
            GameObject go = SceneKit.Hidden(root, name);
            SceneKit.Add<MessagePanelController>(go);
            return go;
        }
    }
}
