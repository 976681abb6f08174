/*
 * Turns mouse and touch input on an orthographic 2D camera into edits of a floor plan held as
 * Polygon objects in the polygons list. Each frame, Update sends input to one handler, chosen by
 * the static currentOperate mode: pan/zoom, select, line or rectangle brushes, doors, windows,
 * stairs, labels, posts, template drag or stencil calibration. Handlers change the shared static
 * selected element and curPolygon, then record every change in SystemUndo. Switching tools goes
 * through ClearOp first, which resets the preview, measures and selection. Start rebuilds polygons
 * from Database.pd, loaders fetch plans by room id or XML URL, and OnEnterRoom packs the polygons
 * into a new ProductData before loading the 3D scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HomeTypeCore;
using ClipperLib;
using System.Xml;
using System.Collections;
using TouchScript.Gestures;
using TouchScript;

public class CameraDesignController : MonoBehaviour 
{
    /// <summary>
    /// Set by PRELOADHOMETYPE from the first value of each key. An empty string or "0" in either
    /// province or city means no default region is applied and plan loading starts at once.
    /// </summary>
    private string defaultProvince = string.Empty;
    private string defaultCity = string.Empty;
    /// <summary>
    /// roomId names a plan that is first looked up through the JSON API. xml is a direct plan URL
    /// and is used only when roomId is empty.
    /// </summary>
    private string roomId = string.Empty;
    private string xml = string.Empty;
    public GUISkin skin;
    //长度编辑菜单
    public GameObject nguiLengthMenu;
    public GameObject nguiStaggeredMenu;
    public UILabel nguiAreaText;
    public UILabel nguiTotalAreaText;
    public UILabel TnguiTotalAreaText;
    public UILabel nguiAreaNote;
    public HomeTempletsCreater htc;
    public tk2dTextMesh measureValueText;
    public tk2dTextMesh measureValueTextAngle;
    public GameObject measureContainer;
    public GameObject busy;
    public Material pointMat;
    public Material lineMat;
    public Material faceMat;
    public Material doorMat;
    public Material windowMat;
    public Material balconyFaceMat;
    public Material balconyLineMat;
    public Material balconyPointMat;
    public Material hideLineMat;
    public Material aMat;
    public Material bMat;
    public SignalSends sendUICamera;
    public GameObject messageObj;
    public GUITexture mousePointer;
    public Material mat;

    /// <summary>
    /// Viewport-space rectangle covering the whole viewport. IsMouseInView tests viewport
    /// coordinates against it.
    /// </summary>
    private Rect rect;
    private GLDrawLine glDrawLine;
    /// <summary>
    /// Screen position of the previous pan step. Vector3.zero doubles as "no drag in progress", so
    /// HandleCamera and TouchHandleCamera only pan once a press has stored a non-zero value here.
    /// </summary>
    private Vector3 mouseDownPos;
    /// <summary>
    /// Every shape on every floor. Handlers, undo calls and GetCommBorders add to and remove from
    /// this list directly, and OnPostRender draws each entry's GL buffers every frame.
    /// </summary>
    public List<Polygon> polygons;

    /// <summary>
    /// The polyline or rectangle currently being drawn by a brush tool, or null between strokes.
    /// ClearOp always resets it, and CreateHome reuses it for the shape it builds.
    /// </summary>
    public Polygon curPolygon;
    /// <summary>
    /// Pixel offset of the camera viewport, subtracted from mouse coordinates when placing
    /// mouseFollow. With the full-screen viewport set in Awake it is (0,0).
    /// </summary>
    private Vector2 cameraOffset;

    public GLDrawLine TestDraw = new GLDrawLine();
    /// <summary>
    /// lineDraw holds the transient preview of the active tool (guides, rubber-band quads, door
    /// span). measureDraw holds the lines drawn by curMeasure. Both are drawn last in OnPostRender,
    /// so they sit on top.
    /// </summary>
    public GLDrawLine lineDraw = new GLDrawLine();
    public GLDrawLine measureDraw = new GLDrawLine();

    /// <summary>
    /// Toggled by OnShowGrid. Start turns it off when a stencil picture is loaded, so the picture
    /// is not covered by the grid.
    /// </summary>
    public bool showGrid = true;
    public PolygonMeasureObject curMeasure;
    public PolygonMeasureObject hMeasure;
    public PolygonMeasureObject vMeasure;

    public static string curHomeName;
    /// <summary>
    /// Shared with other UI controllers. For Seg and Point types, handlers read controller, vis[0]
    /// and vis[1] directly; for Face they read controller and obj. Whoever sets it must fill the
    /// fields the chosen type needs.
    /// </summary>
    public static SelectedElement selected;
    /// <summary>
    /// Cursor icon that the brush and door/window handlers move to the snapped mouse position.
    /// ClearOp resets its inset, hides it and sets it back to null.
    /// </summary>
    public static GUITexture mouseFollow;
    /// <summary>
    /// Parameters for the pending door, window, stair, label or post. Every creation handler does
    /// nothing while it is null.
    /// </summary>
    public static DoorWindowProperty curDWProperty;
    private string lengthStr;
    private float length;
    private Rect lengthRect;

    /// <summary>
    /// Static so UI panels can read and set the mode. Update dispatches on it, and ClearOp
    /// overwrites it, so tool switches must call ClearOp before setting the new mode.
    /// </summary>
    public static DesginOps currentOperate = DesginOps.CameraMove;

    public Transform sentcilPlane;
    private JSonManager jsonManager;
    private NGUISelectAndMovePanelController pc;
    private NGUICommUIController nguiCommUIController;
    private NGUIBuildController nguiBuildController;
    /// <summary>
    /// Release times used by HandleSelectObject: two left-button releases less than 0.3 s apart
    /// count as a double click.
    /// </summary>
    private float now;
    private float last;
    /// <summary>
    /// Screen rectangle in top-left-origin coordinates where mouse input is accepted. On a 1280x720
    /// screen it spans x 220..1280 and y 30..657, which leaves out a left strip, a top strip and a
    /// bottom strip.
    /// </summary>
    private Rect availablein;

    //精确调整
    public GameObject accurateZoomUI;
    public GameObject accurateZoomIconContainer;
    public UIInput fixValue;
    /// <summary>
    /// The two world-space clicks of a stencil calibration and how many have been taken.
    /// SetAccurateZoom allocates and resets them, so it must run before HandleAccurateZoom is
    /// dispatched.
    /// </summary>
    private Vector3[] mousePos;
    private int mouseOrder;
    private Camera uiCamera;
    /// <summary>
    /// Resources path of the marker prefab that SetAccurateZoomIcons instantiates for each
    /// calibration click.
    /// </summary>
    private string sizep = "UI_SizePos";

    private D2TouchManager d2TouchManager;

    /// <summary>
    /// mouseScrollWheelChanged stays true while the wheel keeps turning. When the wheel stops,
    /// mouseScrollWheelDelay stores that time, so one camera undo entry is recorded a second later
    /// instead of one per wheel tick.
    /// </summary>
    private bool mouseScrollWheelChanged;
    private float mouseScrollWheelDelay;
    private int n;

    void Awake()
    {
        // The visible viewport rectangle. It is computed from screen size, so it does not follow
        // later resizes of the window.
        rect = new Rect(0f, 0f, 1f, 1f);
        Rect r = new Rect(201, 30, 823, 577);
        r = new Rect(201, 30, Screen.width - 201, Screen.height - 30 - 63);
        availablein = new Rect(220, 30, Screen.width - 220, Screen.height - 30 - 63);
        // The camera's final viewport is the whole screen. availablein, set just above, still
        // limits where mouse input is handled.
        r = new Rect(0, 0, Screen.width, Screen.height);
        SetCameraRect(camera, r);
        glDrawLine = new GLDrawLine();
        Color c1 = Database.ruleLineC1;
        Color c2 = Database.ruleLineC2;
        // Background grid at z 100, with gridNumber lines each way spaced gridStep apart, in two
        // colors. It is built once here and redrawn every frame while showGrid is true.
        glDrawLine.DrawPlaneGrid(new Vector3(0, 0, 100), Database.gridStep, Database.gridStep, Database.gridNumber, Database.gridNumber, c1, c2);
        polygons = new List<Polygon>();
        // Read after SetCameraRect so it reflects the final viewport.
        cameraOffset = new Vector2(Screen.width * this.camera.rect.x, Screen.height * this.camera.rect.y);
        jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
        pc = (NGUISelectAndMovePanelController)FindObjectOfType(typeof(NGUISelectAndMovePanelController));
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
        nguiCommUIController.transform.FindChild("Camera").camera.enabled = true;
        nguiBuildController = (NGUIBuildController)FindObjectOfType(typeof(NGUIBuildController));
        d2TouchManager = (D2TouchManager)FindObjectOfType(typeof(D2TouchManager));
        lengthRect = new Rect(471, 522, 100, 30);
        // The ruler scale is sent a frame later, once the camera has its final rect and size.
        StartCoroutine(InitRule());
        // Only the first editor scene after startup reports completion to the host, because the
        // flag is cleared here.
        if (Database.isInitialise)
        {
            Database.isInitialise = false;
            Database.state.busy = false;
            CommScript c = (CommScript)FindObjectOfType(typeof(CommScript));
            c.SendData("Complete_Initialization");
        }
        if (Database.isPopProclamation)
        {
            StartCoroutine(PopProclamation());
        }
        //提示数据加载完成
        Database.commLoading.OnChange(1, string.Empty);
    }

    /// <summary>
    /// Measures how many screen pixels one world unit covers along y and sends that to the UI
    /// ruler. Example: orthographicSize 5 on a 720 px tall viewport shows 10 units, so len is 72.
    /// </summary>
    IEnumerator InitRule()
    {
        yield return new WaitForEndOfFrame();
        float len = (camera.WorldToScreenPoint(Vector3.up) - camera.WorldToScreenPoint(Vector3.zero)).magnitude;
        sendUICamera.SendSigna(this, len);
    }

    IEnumerator PopProclamation()
    {
        // Waits a frame so the UI controller is ready. The flag is cleared before the notice
        // opens, so the notice appears only once.
        yield return new WaitForEndOfFrame();
        Database.isPopProclamation = false;
        nguiCommUIController.SetState(NGUICommUIController.UIState.SystemNotice);
    }

    /// <summary>
    /// Receives start-up parameters as a dictionary of string lists, using the first value of each
    /// key and leaving missing keys empty. With a valid default region, it stores the region and
    /// fetches the city list; OnCallback_City then continues with the room or XML load. The method
    /// returns in that branch even when the province is not in provinceKeyList.
    /// </summary>
    public void PRELOADHOMETYPE(object obj)
    {
        Dictionary<string, List<string>> dic = obj as Dictionary<string, List<string>>;
        if (dic != null)
        {
            roomId = dic.ContainsKey("roomId") ? dic["roomId"][0] : string.Empty;
            xml = dic.ContainsKey("url") ? dic["url"][0] : string.Empty;
            defaultProvince = dic.ContainsKey("defaultProvince") ? dic["defaultProvince"][0] : string.Empty;
            defaultCity = dic.ContainsKey("defaultCity") ? dic["defaultCity"][0] : string.Empty;
        }
        if (defaultProvince != string.Empty && defaultProvince != "0" && defaultCity != string.Empty && defaultCity != "0")
        {
            int index = Database.provinceKeyList.IndexOf(defaultProvince);
            if (index >= 0)
            {
                Database.defaultProvinceIndex = index;
                Database.defaultProvinceId = defaultProvince;
                Database.defaultCityId = defaultCity;
                StartCoroutine(PreLoadData_City(defaultProvince));
            }
            return;
        }
        // A room id takes precedence over a direct XML URL. busy is raised here and cleared by the
        // loaders once the download or request finishes.
        if (roomId != string.Empty)
        {
            Database.state.busy = true;
            StartCoroutine(StartLoadHomeData(roomId, false));
        }
        else if (xml != string.Empty)
        {
            Database.state.busy = true;
            StartCoroutine(StartLoadHomeXML(xml, false));
        }
    }

    /// <summary>
    /// Posts the area-list query for the province after a frame. JSonManager calls OnCallback_City
    /// by name when the response arrives.
    /// </summary>
    IEnumerator PreLoadData_City(string pid)
    {
        yield return new WaitForEndOfFrame();
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryAreaList);
        form.AddField("areaId", pid);
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_City"));
    }

    /// <summary>
    /// Finds the default city's position among the returned area keys, in the dictionary's key
    /// order. A failed response or an unknown city leaves defaultCityIndex unchanged, but the plan
    /// load below still runs either way.
    /// </summary>
    void OnCallback_City()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Dictionary<string, string> city = JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]);
            string[] all = new string[city.Count];
            city.Keys.CopyTo(all, 0);
            List<string> allKey = new List<string>();
            allKey.AddRange(all);
            int index = allKey.IndexOf(defaultCity);
            if (index >= 0)
            {
                Database.defaultCityIndex = index;
            }
        }
        if (roomId != string.Empty)
        {
            Database.state.busy = true;
            StartCoroutine(StartLoadHomeData(roomId, false));
        }
        else if (xml != string.Empty)
        {
            Database.state.busy = true;
            StartCoroutine(StartLoadHomeXML(xml, false));
        }
    }

    /// <summary>
    /// When Database.pd holds a plan (from an XML load or a return from the 3D view), each stored
    /// polygon is recreated bound to this scene's camera and text meshes, and every data field is
    /// copied across. The new polygon's id can differ from the stored one, so references in
    /// modelAndMatsLoadParam are rewritten and the id map is rebuilt.
    /// </summary>
    void Start()
    {
        if (Database.pd != null)
        {
            // Rebuilt from scratch on each scene start, so it only holds the old-to-new pairs of
            // this load.
            Database.pd.idKeys = new Dictionary<string, string>();
            foreach (Polygon item in Database.pd.polygons)
            {
                Polygon poly = new Polygon(camera, measureValueText, measureValueTextAngle, measureContainer, string.Empty, item.buildLayer);
                poly.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.layerHeights[item.buildLayer], Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);
                poly.vs = item.vs;
                poly.subvs = item.subvs;
                poly.subvsColor = item.subvsColor;
                poly.md5 = item.md5;
                poly.rootId = item.rootId;
                poly.divideWallIds = item.divideWallIds;
                poly.isLoop = item.isLoop;
                poly.isBalcony = item.isBalcony;
                poly.balconyVsIndex = item.balconyVsIndex;
                poly.balconyFaceVS = item.balconyFaceVS;
                poly.holes = item.holes;
                poly.defaultLight = item.defaultLight;
                poly.faceObjMat = item.faceObjMat;
                poly.faceSubObjsMat = item.faceSubObjsMat;
                poly.balconyfaceObjMat = item.balconyfaceObjMat;
                poly.wallInnerObjsMat = item.wallInnerObjsMat;
                poly.wallOutterObjsMat = item.wallOutterObjsMat;
                poly.wallLineObjsMat = item.wallLineObjsMat;
                poly.wallLineOutsideObjsMat = item.wallLineOutsideObjsMat;
                poly.wallLineOtherObjsMat = item.wallLineOtherObjsMat;
                poly.wallLineHeights = item.wallLineHeights;
                poly.wallLineHeightsOutside = item.wallLineHeightsOutside;
                poly.wallLineHeightsOther = item.wallLineHeightsOther;
                poly.buildLayer = item.buildLayer;
                poly.layerHeight = item.layerHeight;
                // Set on every copy, so the editor opens on the floor of the last polygon in the
                // list.
                Database.curBuildLayer = item.buildLayer;
                poly.floorHoles = item.floorHoles;
                poly.ceilingHoles = item.ceilingHoles;
                poly.stairsData = item.stairsData;
                poly.labelData = item.labelData;
                poly.pd = item.pd;
                poly.isPost = item.isPost;
                poly.faceObjMatMid = item.faceObjMatMid;
                poly.faceSubObjsMatMid = item.faceSubObjsMatMid;
                poly.balconyfaceObjMatMid = item.balconyfaceObjMatMid;
                poly.wallInnerObjsMatMid = item.wallInnerObjsMatMid;
                poly.wallOutterObjsMatMid = item.wallOutterObjsMatMid;
                poly.wallLineObjsMatMid = item.wallLineObjsMatMid;
                poly.wallLineOutsideObjsMatMid = item.wallLineOutsideObjsMatMid;
                poly.wallLineOtherObjsMatMid = item.wallLineOtherObjsMatMid;
                poly.isStaggered = item.isStaggered;
                poly.staggeredHeight = item.staggeredHeight;
                poly.isSubStaggered = item.isSubStaggered;
                poly.subStaggeredHeight = item.subStaggeredHeight;
                poly.divideWallsVs = item.divideWallsVs;

                if (poly.holes != null)
                {
                    // Holes of the old Windows kind are dropped before the rebuild; doors and
                    // windows are kept.
                    poly.holes = HoleData.DeleteByType(poly.holes, HoleType.Windows);
                }
                polygons.Add(poly);
                // Added to polygons before ReBuild, so the rebuild runs with the polygon already
                // in the scene's list.
                poly.ReBuild(null, ElementType.None, false, null, ElementType.None, 0, true);
                if (!string.IsNullOrEmpty(Database.pd.modelAndMatsLoadParam))
                {
                    // Polygons with id 0 have no old references to remap.
                    if (item.id != 0)
                    {
                        // Rewrites each "HomeRoot_oldId@" occurrence to "HomeRoot_newId@". Example: item.id
                        // 12 and poly.id 37 turn "HomeRoot_12@" into "HomeRoot_37@".
                        Database.pd.modelAndMatsLoadParam = Database.pd.modelAndMatsLoadParam.Replace("HomeRoot_" + item.id + "@", "HomeRoot_" + poly.id + "@");
                        if (!Database.pd.idKeys.ContainsKey("HomeRoot_" + item.id))
                        {
                            Database.pd.idKeys.Add("HomeRoot_" + item.id, "HomeRoot_" + poly.id);
                        }
                    }
                }
            }
            // Restores the view saved by OnEnterRoom or OnSave. The stencil plane keeps its own z
            // but is recentred under the camera.
            transform.position = Database.pd.DesignCameraPos;
            camera.orthographicSize = Database.pd.DesignCameraSize;
            sentcilPlane.position = new Vector3(transform.position.x, transform.position.y, sentcilPlane.position.z);
        }
        // A stencil picture name left in Database is loaded and the grid is hidden so the picture
        // stays visible.
        if (!string.IsNullOrEmpty(Database.stencilFileName))
        {
            StencilManager sm = FindObjectOfType<StencilManager>();
            if (sm != null)
            {
                sm.OnLoadPicture(Database.stencilFileName);
                showGrid = false;
            }
        }
        // Every scene start begins in pan mode with NGUI event interception cleared.
        currentOperate = DesginOps.CameraMove;
        Utility.AddIntercept(new string[] { "UI_Comm_Root", "UI_Design_Root" });
        Database.nguiEventIntercept = false;
        if (nguiBuildController != null)
        {
            nguiBuildController.Init(Database.totalBuilder);
        }
        // Restores normal time, because OnEnterRoom sets timeScale to 0 before it leaves the
        // scene.
        Time.timeScale = 1f;
        D2D3Switcher d2d3 = (D2D3Switcher)FindObjectOfType(typeof(D2D3Switcher));
        if (d2d3 != null)
        {
            d2d3.Reset();
        }
        // Creates two undo histories of 50 entries each. The concrete classes are looked up by
        // type name. OnUndo and OnRedo here only use the StatePackage history.
        SystemUndoBase<StatePackage>.Init(50, System.Type.GetType("SystemUndo"));
        SystemUndoBase<StatePackageModel>.Init(50, System.Type.GetType("SystemUndoModel"));
        NGUITools.SetActive(nguiCommUIController.undoContainerMat, false);
    }

    /// <summary>
    /// Runs after the camera has rendered, so every GL buffer draws over the scene. Order: grid,
    /// then each polygon's fills, lines and measures, then the tool preview and the live measure
    /// last so they stay on top.
    /// </summary>
    void OnPostRender()
    {
        if (showGrid && glDrawLine != null)
        {
            glDrawLine.Draw();
        }
        foreach (Polygon poly in polygons)
        {
            poly.glDrawLine.DrawQuads();
            poly.glDrawLine.Draw();
            poly.measureGL.Draw();
            poly.measureGL.DrawTriangles();
        }
        lineDraw.Draw();
        lineDraw.DrawQuads(Color.yellow);
        measureDraw.Draw();
        measureDraw.DrawTriangles();
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Desktop mouse path only. When isTouch is "T" or "W", touch input reaches the Touch* methods
    /// instead and this returns at once. Input is also ignored while a popup window is open, while
    /// the pointer is outside availablein, or while NGUI has taken the event.
    /// </summary>
    void Update()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        if (Database.isScreenWindowPop)
        {
            return;
        }
        Vector3 mousePosition = Input.mousePosition;
        if (!IsMouseInAvailable(mousePosition))
        {
            return;
        }
        if (Database.nguiEventIntercept)
        {
            return;
        }
        switch (currentOperate)
        {
            case DesginOps.Operate:
                HandleSelectObject(mousePosition);
                break;
            case DesginOps.CameraMove:
                HandleCamera(mousePosition);
                break;
            case DesginOps.BrushLineSegment:
                HandleBrushStraight(mousePosition);
                break;
            case DesginOps.BrushFreeLine:
                HandleBrushFree(mousePosition);
                break;
            case DesginOps.BrushAutoRectangle:
                HandleBrushAutoRect(mousePosition);
                break;
            case DesginOps.CreateDoorWidth:
                HandleCreateDoor(mousePosition);
                break;
            case DesginOps.CreateWindowWidth:
                HandleCreateWindow(mousePosition);
                break;
            // The template mesh is created again each frame the mode is active, then dragged under
            // the cursor.
            case DesginOps.AddTempletHome:
                htc.gameObject.SetActive(true);
                htc.CreateMesh(curHomeName);
                HandleDragHome(mousePosition);
                break;
            case DesginOps.CreateStairs:
                HandleCreateStairs(mousePosition);
                break;
            case DesginOps.CreateLabel:
                HandleCreateLabel(mousePosition);
                break;
            case DesginOps.CreatePost:
                HandleCreatePost(mousePosition);
                break;
            case DesginOps.AccurateZoom:
                HandleAccurateZoom();
                break;
        }

        // Checked after the mode handler, so a handler still sees the right-click this frame
        // before everything is reset to selection mode.
        if (Input.GetMouseButtonUp(1))
        {
            NGUITools.SetActive(nguiLengthMenu, false);
            NGUITools.SetActive(nguiStaggeredMenu, false);
            ClearOp(DesginOps.Operate);
        }
        // The Delete key acts only with something selected. Ctrl+Z uses the left Control key only,
        // and there is no keyboard shortcut for redo.
        if (Input.GetKeyUp(KeyCode.Delete) && selected != null)
        {
            OnDelete();
        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.Z))
        {
            OnUndo();
        }
    }

    public void OnUndo()
    {
        SystemUndoBase<StatePackage>.Undo();
    }

    public void OnRedo()
    {
        SystemUndoBase<StatePackage>.Redo();
    }

    private bool IsMouseInView(Vector3 mp)
    {
        Vector3 vp = camera.ScreenToViewportPoint(mp);
        return rect.Contains(vp);
    }

    /// <summary>
    /// Input.mousePosition has its origin at the bottom left, while availablein uses a top-left
    /// origin, so y is flipped first. Example: on a 720 px screen, mouse y 700 becomes 20, which is
    /// inside the top strip and so is rejected.
    /// </summary>
    private bool IsMouseInAvailable(Vector3 mp)
    {
        Vector3 newMp = mp;
        newMp.y = Screen.height - mp.y;
        return availablein.Contains(newMp);
    }

    /// <summary>
    /// Converts a top-left-origin pixel rectangle into Unity's normalized, bottom-left-origin
    /// viewport rect. Example on 1280x720 with (201,30,1079,627): x 0.157, y (720-30-627)/720 =
    /// 0.0875, w 0.843, h 0.871.
    /// </summary>
    private void SetCameraRect(Camera camera, Rect rect)
    {
        float W = Screen.width;
        float H = Screen.height;
        float x = rect.x / W;
        float y = (H - rect.y - rect.height) / H;
        float w = rect.width / W;
        float h = rect.height / H;
        camera.rect = new Rect(x, y, w, h);
    }

    /// <summary>
    /// Asks every polygon to recolor itself against the selected element's root id, object, type
    /// and vertices, so highlights follow the current selection. Does nothing with no selection or
    /// a destroyed object.
    /// </summary>
    public void ReBuildColorAndPosition()
    {
        if (polygons == null)
        {
            return;
        }
        if (selected != null && selected.obj != null)
        {
            foreach (Polygon p in polygons)
            {
                int rootId = selected.obj.GetComponent<ElementController>().rootID;
                p.ReBuildColor(rootId, selected.obj, selected.type, selected.vis);
            }

        }

    }

    /// <summary>
    /// For a selected segment, shows its length times 100 as a whole number. Example: endpoints
    /// (0,0) and (3,4) give length 5 and the text "500". Any other selection hides the menu.
    /// </summary>
    public void PopLengthMenu()
    {
        if (selected != null && selected.type == ElementType.Seg)
        {
            // edit line length
            Vector3 startP = selected.vis[0].v;
            Vector3 endP = selected.vis[1].v;
            lengthStr = ((startP - endP).magnitude * 100f).ToString("f0");
            if (nguiLengthMenu != null)
            {
                NGUITools.SetActive(nguiLengthMenu, true);
                UIInput input = nguiLengthMenu.transform.FindChild("Control_Input").GetComponent<UIInput>();
                input.value = lengthStr;
            }
        }
        else
        {
            NGUITools.SetActive(nguiLengthMenu, false);
        }
    }

    /// <summary>
    /// For a selected face, reads the staggered state. Objects whose name contains "sub" are
    /// sub-faces indexed into the controller's per-sub lists, and an index beyond a list falls back
    /// to 0 and false. The toggle shows the current flag, and the height field opens at 60.
    /// </summary>
    public void PopStaggeredMenu()
    {
        if (selected != null && selected.type == ElementType.Face)
        {
            float jumpHeight = 0;
            bool isJump = false;
            if (selected.obj.name.IndexOf("sub") >= 0)
            {
                int index = selected.controller.FindSubObjIndex(selected.obj);
                if (index >= 0)
                {
                    jumpHeight = index < selected.controller.subStaggeredHeight.Count ? selected.controller.subStaggeredHeight[index] : 0;
                    isJump = index < selected.controller.isSubStaggered.Count ? selected.controller.isSubStaggered[index] : false;
                }
            }
            else
            {
                jumpHeight = selected.controller.staggeredHeight;
                isJump = selected.controller.isStaggered;
            }
            NGUITools.SetActive(nguiStaggeredMenu, true);
            UIInput input = nguiStaggeredMenu.GetComponentInChildren<UIInput>();
            input.value = "60";
            UIToggle toggle = nguiStaggeredMenu.GetComponentInChildren<UIToggle>();
            toggle.value = isJump;
        }
        else
        {
            NGUITools.SetActive(nguiStaggeredMenu, false);
        }
    }

    /// <summary>
    /// t1, t2 and t3 pick the extension direction 1, 2 or 3, and the first true one wins; none
    /// gives 0. The typed value is divided by 100, so "350" means a length of 3.5. float.Parse
    /// throws on text that is not a number.
    /// </summary>
    public void OnChangeLength(bool t1, bool t2, bool t3, string value)
    {
        if (selected != null)
        {
            if (selected.type == ElementType.Seg && selected.obj != null)
            {
                float newLength = float.Parse(value) / 100f;
                string segObjName = selected.obj.name;
                Database.extendLineDir = t1 ? 1 : t2 ? 2 : t3 ? 3 : 0;
                // info lost,子线的结构体发生变化
                Polygon controller;
                VectorIndex[] newVis;
                // ChangeSegLength can hand back a different polygon in controller. The segment
                // object is therefore found again by name under that polygon's root, and the
                // selection is rebuilt around it. A null controller leaves the selection
                // untouched.
                VectorIndex[] changedVis = selected.controller.ChangeSegLength(selected.vis, newLength, Database.extendLineDir, out controller, out newVis);
                if (controller != null)
                {
                    GameObject newSeg = controller.GetRoot.transform.FindChild(segObjName).gameObject;
                    selected = new SelectedElement(newSeg, newVis, controller, ElementType.Seg);
                    selected.controller.ReBuildColor(selected.controller.id, selected.obj, selected.type, selected.vis);
                    Database.userInfo.isSaved = false;
                }
            }
        }
    }

    /// <summary>
    /// Clamps the typed height into staggeredRange before use. Example: with a range of [10,200],
    /// "300" becomes 200 and "5" becomes 10. A height of 0 changes nothing, but the menu still
    /// closes and the editor still returns to selection mode.
    /// </summary>
    public void OnChangeStaggered(bool t1, string value)
    {
        float height = Mathf.Max(Database.staggeredRange[0], Mathf.Min(float.Parse(value), Database.staggeredRange[1]));
        if (selected != null && selected.type == ElementType.Face && selected.obj != null && height != 0)
        {
            // A sub-face raises only its own sub-outline and then re-analyses the outlines against
            // all polygons. A main face raises its whole vertex list. In both cases the
            // divide-wall data is pushed afterwards.
            if (selected.obj.name.IndexOf("sub") >= 0)
            {
                int index = selected.controller.FindSubObjIndex(selected.obj);
                if (index >= 0)
                {
                    selected.controller.subvs[index] = Utility.AddStaggeredHeight(selected.controller.subvs[index], height);
                    selected.controller.AnalyseVS(polygons);
                }
            }
            else
            {
                selected.controller.vs = Utility.AddStaggeredHeight(selected.controller.vs, height);
            }
            DivideWalls.SetData(selected.controller.dwDatas);
        }
        NGUITools.SetActive(nguiStaggeredMenu, false);
        ClearOp(DesginOps.Operate);
        Database.nguiEventIntercept = false;
    }

    /// <summary>
    /// Sums absolute polygon areas, because area can be negative depending on vertex order.
    /// Example: areas 20.5 and -12 on the current floor plus 30 on another give "32.50" for the
    /// floor and "62.50" in total. Only current-floor polygons keep their measures; others are
    /// cleared.
    /// </summary>
    public void GetAllArea()
    {
        float curArea = 0;
        float totalArea = 0;
        if (polygons != null)
        {
            foreach (Polygon poly in polygons)
            {
                float area = Mathf.Abs(poly.area);
                if (poly.buildLayer == Database.curBuildLayer)
                {
                    curArea += area;
                    poly.ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
                }
                else
                {
                    poly.pm.Clear();
                }
                totalArea += area;
            }
        }
        nguiAreaText.text = curArea.ToString("f2");
        nguiTotalAreaText.text = totalArea.ToString("f2");
        nguiAreaNote.text = Database.layerNumers[Database.curBuildLayer] + "层面积：";
        if (TnguiTotalAreaText != null)
        {
            TnguiTotalAreaText.text = totalArea.ToString("f2");
        }
        // Stores the total for other scenes and drops the selection, since measures were rebuilt.
        Database.homeArea = totalArea;
        selected = null;
    }

    public void TriggerChange()
    {
        ClearOp();
    }

    public void ClearOp()
    {
        ClearOp(DesginOps.None);
    }

    /// <summary>
    /// Resets every piece of tool state and enters mode op. The auto-rectangle check reads
    /// currentOperate before it is overwritten below, so its position in this method matters.
    /// </summary>
    public void ClearOp(DesginOps op)
    {
        if (currentOperate == DesginOps.BrushAutoRectangle)
        {
            #region Model
            // A one-vertex polygon is what remains when a rectangle was started but never
            // finished; it would otherwise stay in the plan as a lone point.
            if (curPolygon != null && curPolygon.vs.Count == 1)
            {
                List<Polygon> dels = new List<Polygon>();
                dels.Add(curPolygon);
                DeletePolygons(dels); 
            }
            #endregion
        }
        curPolygon = null;
        mousePointer.gameObject.SetActive(false);
        mousePointer.transform.position = Vector3.zero;
        currentOperate = op;
        lineDraw.Clear();
        lineDraw.ClearQuads();
        if (curMeasure != null)
        {
            curMeasure.Clear();
            curMeasure = null;
        }
        htc.gameObject.SetActive(false);
        // Only the switch to Operate moves the toolbar toggle; other modes leave the toolbar as it
        // is.
        if (op == DesginOps.Operate && pc != null)
        {
            pc.ChangeToggle("Select");
        }
        if (mouseFollow != null)
        {
            mouseFollow.pixelInset = new Rect(0, 0, mouseFollow.pixelInset.width, mouseFollow.pixelInset.height);
            mouseFollow.gameObject.SetActive(false);
            mouseFollow = null;
        }

        CancelSelectElement();
        Database.showPop = false;
        // An id of -1 with no object clears every highlight.
        foreach (Polygon p in polygons)
        {
            p.ReBuildColor(-1, null, ElementType.None, null);
        }
        ClearAccurateZoomIcons();
    }

    /// <summary>
    /// Rebuilding the selected polygon restores its normal look before the selection is dropped.
    /// </summary>
    public void CancelSelectElement()
    {
        if (selected != null)
        {
            selected.controller.ReBuild();
            selected = null;
        }
    }

    public void CancelSelectStencil()
    {
        sentcilPlane.GetComponent<StencilImagePlaneController>().CancelSelect();
    }

    /// <summary>
    /// Each tool switch calls ClearOp first, because ClearOp sets currentOperate to None; setting
    /// the mode afterwards keeps the new tool.
    /// </summary>
    private void OnMoveCanvas()
    {
        ClearOp();
        currentOperate = DesginOps.CameraMove;
    }

    private void OnSelectObject()
    {
        ClearOp();
        currentOperate = DesginOps.Operate;
    }

    private void OnBrushStraight()
    {
        ClearOp();
        curPolygon = null;
        currentOperate = DesginOps.BrushLineSegment;
        // Shown after ClearOp, because ClearOp hides the pointer.
        mousePointer.gameObject.SetActive(true);
    }

    private void OnBrushFree()
    {
        ClearOp();
        curPolygon = null;
        currentOperate = DesginOps.BrushFreeLine;
        mousePointer.gameObject.SetActive(true);
    }

    private void OnCreateDoor()
    {
        ClearOp();
        currentOperate = DesginOps.CreateDoorWidth;
    }

    private void OnCreateWindow()
    {
        ClearOp();
        currentOperate = DesginOps.CreateWindowWidth;
    }

    public void OnEnterRoom()
    {
        Database.commLoading.OnChange(1, " ");
        StartCoroutine(OnEnterRoom__());
    }

    /// <summary>
    /// Pauses time while the plan is packed and waits a frame so the loading indicator can draw.
    /// Stair and light heights are refreshed to the floor heights, and model/material parameters
    /// that no longer match any polygon id or root id are removed. root ids are then reset to 0 and
    /// a fresh ProductData is built, keeping the filtered parameter string and the current view.
    /// </summary>
    IEnumerator OnEnterRoom__()
    {
        Time.timeScale = 0;
        ClearOp();
        yield return new WaitForEndOfFrame();
        RefreshAllStairsLength();
        RefreshDefaultLightHeight();
        List<int> ids = Utility.GetPolygonIds(polygons);
        List<int> rootIds = Utility.GetPolygonRootIds(polygons);
        if (Database.pd != null)
        {
            Database.pd.modelAndMatsLoadParam = ProductData.DeleteContent(Database.pd.modelAndMatsLoadParam, ids, rootIds);
            Debug.Log("Database.pd.modelAndMatsLoadParam =" + Database.pd.modelAndMatsLoadParam);
        }
        for (int i = 0; i < polygons.Count; i++)
        {
            polygons[i].rootId = 0;
        }
        string tem = string.Empty;
        if (Database.pd != null)
        {
            tem = Database.pd.modelAndMatsLoadParam;
        }
        // The parameter string is carried across the replacement of Database.pd through tem.
        Database.pd = new ProductData();
        HomeTypeDataState state = Database.pd.HandleHomeTypeData(polygons);
        Database.pd.DesignCameraPos = transform.position;
        Database.pd.DesignCameraSize = camera.orthographicSize;
        Database.pd.modelAndMatsLoadParam = tem;
        if (state == HomeTypeDataState.NoRoom)
        {
            Time.timeScale = 1f;
            Database.commLoading.OnChange(1, string.Empty);
            NGUICommUIController nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
            nguiCommUIController.SetState(NGUICommUIController.UIState.NoRoom);
        }
        else
        {
            // Scene names are prefixed with isTouch, so touch and desktop builds each load their
            // own 3D scene.
            Application.LoadLevel(Database.isTouch + "3dView");
        }
    }

    /// <summary>
    /// Runs the same packing step on the existing Database.pd and reports false when it finds no
    /// room, so callers can refuse the switch to 3D.
    /// </summary>
    public bool AllowToD3()
    {
        if (Database.pd == null) Database.pd = new ProductData();
        HomeTypeDataState state = Database.pd.HandleHomeTypeData(polygons);
        if (state == HomeTypeDataState.NoRoom)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stores the current view in Database.pd first so the saved XML reopens at the same position
    /// and zoom.
    /// </summary>
    private void OnSave()
    {
        Database.pd.DesignCameraPos = camera.transform.position;
        Database.pd.DesignCameraSize = camera.orthographicSize;
        Database.xmlManager.SaveContent(polygons, Database.pd, XMLManager.SceneType.D2, true);
    }

    /// <summary>
    /// Builds the same XML as OnSave but returns it. When the ids in the document do not match
    /// NGUIDocManager's records, the unmatched content is removed before the document is returned.
    /// </summary>
    public XmlDocument GetXmlDocument()
    {
        Database.pd.DesignCameraPos = camera.transform.position;
        Database.pd.DesignCameraSize = camera.orthographicSize;
        XmlDocument xmldoc = Database.xmlManager.SaveContent(polygons, Database.pd, XMLManager.SceneType.D2, true);
        if (!NGUIDocManager.IsIdMatch(xmldoc))
        {
            Debug.LogError("No Match");
            NGUIDocManager.DeleteNoMatchContent(xmldoc);
        }
        return xmldoc;
    }

    /// <summary>
    /// An empty URL is ignored; otherwise the plan is downloaded and the editor reloads.
    /// </summary>
    public void HandleOnOpen(string xml)
    {
        if (xml != string.Empty)
        {
            Database.state.busy = true;
            StartCoroutine(StartLoadHomeXML(xml, false));
        }
    }

    /// <summary>
    /// Waits a frame, then asks the server for the room record. OnCallback_LoadHomeData is invoked
    /// by name with the result.
    /// </summary>
    IEnumerator StartLoadHomeData(string roomId, bool enterView3d)
    {
        yield return new WaitForEndOfFrame();
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryRoom);
        form.AddField("roomId", roomId);
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_LoadHomeData"));
    }

    /// <summary>
    /// On success, keeps the room name and downloads the plan from the returned XML URL. On failure
    /// only busy is cleared.
    /// </summary>
    void OnCallback_LoadHomeData()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Database.userInfo.roomName = jsonManager.jsonData["roomInfo"]["roomName"].ToString();
            string url = jsonManager.jsonData["roomInfo"]["xmlUrl"].ToString();
            StartCoroutine(StartLoadHomeXML(url, false));
        }
        else
        {
            Database.state.busy = false;
        }
    }

    /// <summary>
    /// Shows the loading indicator a frame later, then starts the actual download.
    /// </summary>
    IEnumerator StartLoadHomeXML(string url, bool enterView3d)
    {
        yield return new WaitForEndOfFrame();
        Database.commLoading.OnChange(1, " ");
        StartCoroutine(StartLoadHomeXML__(url, enterView3d));
    }

    /// <summary>
    /// busy is cleared whether or not the download failed. After a successful parse the plan counts
    /// as saved, and the matching scene is loaded so Start can rebuild from Database.pd; with
    /// enterNetRoom the 3D scene is requested as well.
    /// </summary>
    IEnumerator StartLoadHomeXML__(string url, bool enterView3d)
    {
        WWW www = new WWW(url);
        yield return www;
        Database.state.busy = false;
        if (www.error == null)
        {
            Database.userInfo.isSaved = true;
            if (enterView3d)
            {
                if (Database.xmlManager.ParseHomeXML(www.text))
                {
                    Application.LoadLevel(Database.isTouch + "3dView");
                }
            }
            else
            {
                if (Database.xmlManager.ParseHomeXML(www.text))
                {
                    Application.LoadLevel(Database.isTouch + "HomeDesign");
                    if (Database.enterNetRoom)
                    {
                        Application.LoadLevel(Database.isTouch + "3dView");
                    }
                }
            }
        }
        www = null;
    }

    /// <summary>
    /// Clearing Database.pd makes Start skip the rebuild, so the reloaded editor opens empty.
    /// </summary>
    private void OnNew()
    {
        Database.pd = null;
        Application.LoadLevel(Database.isTouch + "HomeDesign");
    }

    public void OnShowMeasure()
    {
        Database.showMeasure = !Database.showMeasure;
        foreach (Polygon poly in polygons)
        {
            poly.ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
        }
    }
    #region
    /// <summary>
    /// Deletes the selection by type, but only while the stencil plane is idle; a HomeRoot is never
    /// removed here. Segment cases change selected.type and call this method again, so one key
    /// press can pass through two branches. The stencil's own Delete runs afterwards in every case.
    /// </summary>
    public void OnDelete()
    {
        Debug.LogError("XXXX");
        Database.userInfo.isSaved = false;
        if (curMeasure != null)
        {
            curMeasure.Clear();
            curMeasure = null;
        }
        if (selected != null && sentcilPlane.GetComponent<StencilImagePlaneController>().State == StencilImagePlaneController.StencilState.Empty)
        {
            Debug.Log(selected.type);
            if (selected.type != ElementType.HomeRoot)
            {
                // Every other polygon drops its link to the divide wall before the wall is
                // destroyed. Undo gets no record for this branch.
                if (selected.type == ElementType.DivideWall)
                {
                    foreach (Polygon item in polygons)
                    {
                        if (item.id != selected.controller.id && item.divideWallIds.Contains(selected.controller.id))
                        {
                            item.divideWallIds.Remove(selected.controller.id);
                        }
                    }
                    selected.controller.ClearAllGameObjects(true);
                    polygons.Remove(selected.controller);
                    selected = null;
                    Resources.UnloadUnusedAssets();
                    GetAllArea();
                }
                else if (selected.type == ElementType.Face)
                {
                    // The undo record is taken before the polygon's objects are destroyed, so it
                    // still holds the full state.
                    SystemUndo.DeletePolygon(selected.controller);
                    foreach (Polygon item in polygons)
                    {
                        if (item.id != selected.controller.id && item.divideWallIds.Contains(selected.controller.id))
                        {
                            item.divideWallIds.Remove(selected.controller.id);
                        }
                    }
                    selected.controller.ClearAllGameObjects(true);
                    polygons.Remove(selected.controller);
                    selected = null;
                    Resources.UnloadUnusedAssets();
                    GetAllArea();
                }
                else if (selected.type == ElementType.Point)
                {
                    // A polygon reduced to one vertex is removed outright, and any drawing in
                    // progress is cleared with it.
                    if (selected.controller.vsLen == 1)
                    {
                        SystemUndo.DeletePolygon(selected.controller);
                        selected.controller.ClearAllGameObjects(true);
                        polygons.Remove(selected.controller);
                        GetAllArea();
                        curPolygon = null;
                        lineDraw.Clear();
                        lineDraw.ClearQuads();
                        if (curMeasure != null)
                        {
                            curMeasure.Clear();
                            curMeasure = null;
                        }
                    }
                    else
                    {
                        // RemovePoint can rebuild the polygon, so it is found again by id before
                        // the undo record is written.
                        Vector3 p = selected.controller.vs[selected.vis[0].index];
                        int dis = 0;
                        int pre = 0;
                        int curId = selected.controller.id;
                        selected.controller.RemovePoint(selected.vis[0].index, out dis, out pre);
                        Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
                        SystemUndo.SimplePolygonChange(nextSelectPoly);
                    }
                    selected = null;
                }
                else if (selected.type == ElementType.Seg)
                {
                    // A two-vertex polygon is a single segment, so removing the segment removes
                    // the whole polygon through the Face branch.
                    if (selected.controller.vsLen == 2)
                    {
                        //特殊情况特殊处理
                        selected.type = ElementType.Face;
                        OnDelete();
                    }
                    else if (selected.controller.isLoop)
                    {
                        int curId = selected.controller.id;
                        selected.controller.SetStartPoint(selected.vis[1].index, false);
                        Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
                        SystemUndo.SimplePolygonChange(nextSelectPoly);
                    }
                    else
                    {
                        // On an open polyline, a segment touching the first or last vertex is
                        // removed by deleting that end vertex through the Point branch. Example:
                        // five vertices with segment 3-4 delete vertex 4.
                        if (selected.vis[0].index == 0)
                        {
                            selected.type = ElementType.Point;
                            selected.vis[0] = selected.vis[0];
                            OnDelete();
                        }
                        else if (selected.vis[1].index == selected.controller.vsLen - 1)
                        {
                            selected.type = ElementType.Point;
                            selected.vis[0] = selected.vis[1];
                            OnDelete();
                        }
                        else
                        {
                            VectorIndex[] vis = new VectorIndex[2];
                            vis[0] = new VectorIndex(selected.controller.vs[selected.vis[0].index], selected.vis[0].index);
                            vis[1] = new VectorIndex(selected.controller.vs[selected.vis[1].index], selected.vis[1].index);
                            int curId = selected.controller.id;
                            selected.controller.RemoveLine(selected.vis[0].index, selected.vis[1].index);
                            Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
                            SystemUndo.SimplePolygonChange(nextSelectPoly);
                        }
                    }
                }
                else if (selected.type == ElementType.DoorHole || selected.type == ElementType.WindowHole)
                {
                    // The hole is identified through the ElementController on the clicked door or
                    // window object.
                    if (selected.obj != null)
                    {
                        int curId = selected.controller.id;
                        selected.controller.RemoveDoorWindow(selected.obj.GetComponent<ElementController>().hd.id);
                        Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
                        SystemUndo.SimplePolygonChange(nextSelectPoly);
                    }
                }
                else if (selected.type == ElementType.Stairs)
                {
                    if (selected.stairsID != 0)
                    {
                        int curId = selected.controller.id;
                        selected.controller.RemoveStairs(selected.stairsID);
                        Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
                        SystemUndo.SimplePolygonChange(nextSelectPoly);
                    }
                }
                else if (selected.type == ElementType.Label)
                {
                    if (selected.labelID != 0)
                    {
                        int curId = selected.controller.id;
                        selected.controller.RemoveLabel(selected.labelID);
                        Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
                        SystemUndo.SimplePolygonChange(nextSelectPoly);
                    }
                }
                else if (selected.type == ElementType.Post)
                {
                    SystemUndo.DeletePolygon(selected.controller);
                    selected.controller.ClearAllGameObjects(true);
                    polygons.Remove(selected.controller);
                    selected = null;
                    Resources.UnloadUnusedAssets();
                }
            }
        }
        StencilImagePlaneController sip = (StencilImagePlaneController)FindObjectOfType(typeof(StencilImagePlaneController));
        if (sip != null)
        {
            sip.Delete();
        }
        Database.showPop = false;
    }
    #endregion
    /// <summary>
    /// Rotates a selected face by rotationAngle; Shift reverses the direction. The outline,
    /// sub-outlines, linked divide walls and balcony face all turn about the same centroid so they
    /// stay aligned, and each result is normalized with Specification.
    /// </summary>
    public void OnRotation()
    {
        if (selected != null && selected.type == ElementType.Face)
        {
            float key = 1;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                key = -1;
            }
            Polygon p = selected.controller;
            float angle = key * Database.rotationAngle;
            Vector3 gravityCenter = GeometryLib.GetPolyCentreOfGravity(p.vs.ToArray());// 求重心
            p.vs = PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(p.vs, angle, gravityCenter));
            if (p.subvs != null)
            {
                for (int i = 0; i < p.subvs.Count; i++)
                {
                    p.subvs[i] = PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(p.subvs[i], angle, gravityCenter));
                }
            }
            if (p.divideWallIds != null)
            {
                for (int i = 0; i < p.divideWallIds.Count; i++)
                {
                    Polygon div = Utility.FindPolygonById(polygons, p.divideWallIds[i]);
                    if (div != null)
                    {
                        div.vs = PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(div.vs, angle, gravityCenter));
                        div.ReBuild();
                    }
                }
            }
            if (p.balconyFaceVS != null)
            {
                p.balconyFaceVS = PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(p.balconyFaceVS, angle, gravityCenter));
            }
            Debug.LogError("XXXX");
            Database.userInfo.isSaved = false;
            p.ReBuild();
        }
        // Stairs rotate in place through ReBuildStairs with a zero offset, and the same Shift rule
        // applies.
        if (selected != null && selected.type == ElementType.Stairs && selected.stairsID != 0)
        {
            float key = 1;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                key = -1;
            }
            float angle = key * Database.rotationAngle;
            Polygon p = selected.controller.ReBuildStairs(selected.stairsID, Vector3.zero, angle , ElementType.Stairs, selected.obj.GetInstanceID());
        }
    }

    public void OnShowGrid()
    {
        showGrid = !showGrid;
    }
    //展示标签
    public void OnShowLabel()
    {
        Database.showLabel = !Database.showLabel;
        foreach (Polygon poly in polygons)
        {
            poly.OnShowLabel(Database.showLabel);
        }
    }
    //使选定的户型位于屏幕中央
    public void OnSetAlignCenter()
    {
        // A centroid of exactly zero is treated as not yet computed. Only x and y move, so the
        // camera keeps its depth.
        if (selected != null && selected.controller.gc != Vector3.zero)
        {
            Vector3 pos = camera.transform.position;
            pos.x = selected.controller.gc.x;
            pos.y = selected.controller.gc.y;
            camera.transform.position = pos;
        }
    }
    //转换为阳台
    public void OnBalcony()
    {
        // Only open outlines can be toggled, and a balcony is itself kept open, so the same call
        // turns it back. Turning it on needs more than two vertices. AddBalconyPoints derives the
        // top edge and the bottom face from the neighbouring polygons; when it returns null, both
        // fall back to the current vertices.
        if (selected != null && !selected.controller.isLoop)
        {
            int curId = selected.controller.id;
            selected.controller.isBalcony = !selected.controller.isBalcony;
            if (selected.controller.isBalcony && selected.controller.vs.Count > 2)
            {
                //需要经过修饰后的顶点求补充顶点所以clone获得
                List<Vector3> resultBottom;
                Polygon resultPoly;
                List<Vector3> resultTop = PL_Polygon.AddBalconyPoints(selected.controller.id, selected.controller.vs, polygons, out resultBottom, out resultPoly);
                if (resultTop == null)
                {
                    //添加延伸顶点失败,置顶等于底边
                    Debug.LogError("无法获得阳台顶点");
                    resultTop = selected.controller.vs;
                    resultBottom = selected.controller.vs;
                }
                if (resultTop != null)
                {
                    // Both outlines get the same orientation before use. Doors and windows are
                    // removed, because the outline they were placed on is replaced.
                    PL_Polygon.CorrectionOrientation(resultTop);
                    PL_Polygon.CorrectionOrientation(resultBottom);
                    selected.controller.vs = resultTop;
                    //补充一个顶点，开路阳台
                    selected.controller.isLoop = false;
                    selected.controller.balconyFaceVS = resultBottom;
                    selected.controller.RemoveAllDoorWindow();
                    Debug.LogError("XXXX");
                    Database.userInfo.isSaved = false;
                    selected.controller.ReBuild();
                }
                else
                {
                    selected.controller.isBalcony = false;
                }
            }
            else
            {
                // Switching off, or a balcony with two or fewer vertices, closes the loop again
                // and drops the balcony face.
                selected.controller.isLoop = true;
                selected.controller.balconyFaceVS = null;
                selected.controller.ReBuild();
            }
            Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
            SystemUndo.SimplePolygonChange(nextSelectPoly);
        }
        NGUITools.SetActive(nguiLengthMenu, false);
        NGUITools.SetActive(nguiStaggeredMenu, false);
        ClearOp(DesginOps.Operate);
    }
    //转换为隐藏线
    public void OnToHideSegment()
    {
        if (selected != null && selected.type == ElementType.Seg)
        {
            selected.controller.SetHideSegment(selected.vis[0].index, selected.vis[1].index);
            selected.controller.ReBuild();
        }
    }

    private void OnSelectHome()
    {
        NGUICommUIController commUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
        commUIController.fileListController.SetType(OpenFileType.Exist);
    }

    /// <summary>
    /// Left or middle drag pans: the world-space distance between the previous and current mouse
    /// positions is subtracted from the camera, so the plan follows the cursor. Measures are
    /// re-laid out after each move. A left release records the camera in undo.
    /// </summary>
    public void HandleCamera(Vector3 mousePosition)
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(2))
        {
            mouseDownPos = mousePosition;
        }
        if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
        {
            if (mouseDownPos != Vector3.zero)
            {
                Vector3 delta = camera.ScreenToWorldPoint(mousePosition) - camera.ScreenToWorldPoint(mouseDownPos);
                transform.position -= delta;
                mouseDownPos = mousePosition;
                foreach (Polygon poly in polygons)
                {
                    poly.ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            mouseDownPos = Vector3.zero;
            SystemUndo.CameraTranform(camera);
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0 && sentcilPlane.GetComponent<StencilImagePlaneController>().State == StencilImagePlaneController.StencilState.Empty)
        {
            mouseScrollWheelChanged = true;
            // Zooming changes orthographicSize by the wheel delta, clamped to the design limits; a
            // positive delta zooms in. Example: size 5 and delta 0.1 give 4.9. The ruler is
            // refreshed to match.
            float newSize = camera.orthographicSize - Input.GetAxis("Mouse ScrollWheel");
            newSize = Utility.GetLimitValue(newSize, Database.DesginCameraScaleMin, Database.DesginCameraScaleMax);
            camera.orthographicSize = newSize;
            ModifyMetreRule();
            foreach (Polygon poly in polygons)
            {
                poly.ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
            }
        }
        else if (mouseScrollWheelChanged)
        {
            mouseScrollWheelChanged = false;
            mouseScrollWheelDelay = Time.time;
        }
        // One second after the wheel stopped, a single camera undo entry is written and the timer
        // is cleared.
        if (mouseScrollWheelDelay != 0 && Time.time - mouseScrollWheelDelay > 1f)
        {
            mouseScrollWheelDelay = 0;
            SystemUndo.CameraTranform(camera);
        }
        // A middle-button release puts the toolbar back on the Select toggle.
        if (Input.GetMouseButtonUp(2))
        {
            pc.ChangeToggle("Select");
        }
    }

    /// <summary>
    /// Same pixels-per-unit measurement as InitRule; it is resent after every zoom so the on-screen
    /// ruler matches the view.
    /// </summary>
    public void ModifyMetreRule()
    {
        float len = (camera.WorldToScreenPoint(Vector3.up) - camera.WorldToScreenPoint(Vector3.zero)).magnitude;
        sendUICamera.SendSigna(this, len);
    }

    /// <summary>
    /// Pinch zoom from the touch manager, with the same clamp and refresh as the mouse wheel. No
    /// undo entry is written.
    /// </summary>
    public void TouchHandleCameraScale(float delta)
    {
        float newSize = camera.orthographicSize - delta;
        newSize = Utility.GetLimitValue(newSize, Database.DesginCameraScaleMin, Database.DesginCameraScaleMax);
        camera.orthographicSize = newSize;
        ModifyMetreRule();
        foreach (Polygon poly in polygons)
        {
            poly.ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
        }
    }

    /// <summary>
    /// Touch pan starts by storing the first position. TouchHandleCamera then applies each move the
    /// same way as a mouse drag.
    /// </summary>
    public void TouchHandleCameraDown(Vector3 mousePosition)
    {
        mouseDownPos = mousePosition;
    }

    public void TouchHandleCamera(Vector3 mousePosition)
    {
        if (mouseDownPos != Vector3.zero)
        {
            Vector3 delta = camera.ScreenToWorldPoint(mousePosition) - camera.ScreenToWorldPoint(mouseDownPos);
            transform.position -= delta;
            mouseDownPos = mousePosition;
            foreach (Polygon poly in polygons)
            {
                poly.ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
            }
        }
    }

    /// <summary>
    /// A double click on a selected segment inserts a vertex at the foot of the perpendicular from
    /// the cursor. It is inserted only when that foot lies strictly inside the segment (0 &lt; f
    /// &lt; 1). GetSubvsIndex supplies the matching sub-outline indices. last is reset so a third
    /// click does not count as another double click.
    /// </summary>
    private void HandleSelectObject(Vector3 mousePosition)
    {
        bool doubleClick = false;
        if (Input.GetMouseButtonUp(0))
        {
            now = Time.time;
            if (last + 0.3f > now)
            {
                doubleClick = true;
            }
            else
            {
                last = now;
            }
        }
        if (doubleClick && selected != null)
        {
            if (selected.type == ElementType.Seg)
            {
                last = 0;
                Vector3 p = camera.ScreenToWorldPoint(mousePosition);
                p.z = 0;
                float f = 0;
                Vector3 footP = GeometryLib.GetFootpoint(p, selected.vis[0].v, selected.vis[1].v, out f);
                if (f > 0 && f < 1)
                {
                    int[] i = PolygonOperation.GetSubvsIndex(footP, selected.controller.subvs);
                    int curId = selected.controller.id;
                    selected.controller.AddPoint(footP, selected.vis[0].index, selected.vis[1].index, i[0], i[1]);
                    Polygon nextSelectPoly = Utility.FindPolygonById(polygons, curId);
                    SystemUndo.SimplePolygonChange(nextSelectPoly);
                }
            }
        }
        // A middle-button drag pans even in selection mode and switches the toolbar to Move. The
        // wheel handling below copies HandleCamera, including the delayed undo entry.
        if (Input.GetMouseButtonDown(2))
        {
            mouseDownPos = mousePosition;
        }
        if (Input.GetMouseButton(2) && mouseDownPos != Vector3.zero)
        {
            Vector3 delta = camera.ScreenToWorldPoint(mousePosition) - camera.ScreenToWorldPoint(mouseDownPos);
            transform.position -= delta;
            mouseDownPos = mousePosition;
            pc.ChangeToggle("Move");
        }
        if (Input.GetMouseButtonUp(2))
        {
            SystemUndo.CameraTranform(camera);
        }
        if (Input.GetAxis("Mouse ScrollWheel") != 0 && sentcilPlane.GetComponent<StencilImagePlaneController>().State == StencilImagePlaneController.StencilState.Empty)
        {
            mouseScrollWheelChanged = true;
            float newSize = camera.orthographicSize - Input.GetAxis("Mouse ScrollWheel");
            newSize = Utility.GetLimitValue(newSize, Database.DesginCameraScaleMin, Database.DesginCameraScaleMax);
            camera.orthographicSize = newSize;
            ModifyMetreRule();
            foreach (Polygon poly in polygons)
            {
                poly.ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
            }
        }
        else if (mouseScrollWheelChanged)
        {
            mouseScrollWheelChanged = false;
            mouseScrollWheelDelay = Time.time;
        }
        if (mouseScrollWheelDelay != 0 && Time.time - mouseScrollWheelDelay > 1f)
        {
            mouseScrollWheelDelay = 0;
            SystemUndo.CameraTranform(camera);
        }
    }

    private void HandleBrushStraight(Vector3 mousePosition)
    {
        HandleBrush(mousePosition, DesginOps.BrushLineSegment);
    }

    private void HandleBrushFree(Vector3 mousePosition)
    {
        HandleBrush(mousePosition, DesginOps.BrushFreeLine);
    }

    private void HandleBrushAutoRect(Vector3 mousePosition)
    {
        HandleBrush(mousePosition, DesginOps.BrushAutoRectangle);
    }

    /// <summary>
    /// Shared mouse handler for the three brush tools. The cursor is snapped to nearby geometry
    /// first: the straight brush snaps relative to the last vertex once one exists. mousePosition
    /// is then replaced by the snapped point's screen position, so everything afterwards uses the
    /// snapped spot.
    /// </summary>
    public void HandleBrush(Vector3 mousePosition, DesginOps op)
    {
        lineDraw.Clear();
        VectorIndex v = null;
        VectorIndex h = null;
        Vector3[] rect = null;
        Vector3 snapPoint = Vector3.zero;
        if (op == DesginOps.BrushLineSegment)
        {
            if (curPolygon != null && curPolygon.vsLen > 0)
            {
                Vector3 p = curPolygon.vs[curPolygon.vsLen - 1];
                snapPoint = Utility.CatchPositionStraight(camera.ScreenToWorldPoint(mousePosition), p, polygons, Database.snapRadius, out v, out h);
                mousePosition = camera.WorldToScreenPoint(snapPoint);
            }
            else
            {
                snapPoint = Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition), polygons, Database.snapRadius, out v, out h);
                mousePosition = camera.WorldToScreenPoint(snapPoint);
            }
        }
        else if (op == DesginOps.BrushFreeLine || op == DesginOps.BrushAutoRectangle)
        {
            snapPoint = Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition), polygons, Database.snapRadius, out v, out h);
            mousePosition = camera.WorldToScreenPoint(snapPoint);
        }
        else
        {
            return;
        }
        // v and h are the vertices the snap aligned to. Long red vertical and green horizontal
        // guides are drawn through them.
        if (v != null)
        {
            Vector3 sv = v.v - Vector3.up * 1000f;
            Vector3 ev = v.v + Vector3.up * 1000f;
            lineDraw.Set(sv, ev, Color.red);
        }
        if (h != null)
        {
            Vector3 sh = h.v - Vector3.right * 1000f;
            Vector3 eh = h.v + Vector3.right * 1000f;
            lineDraw.Set(sh, eh, Color.green);
        }
        // With no alignment guide and a segment selected, the free brush projects the cursor onto
        // that segment's line, drawn in yellow, so the new point continues the segment's
        // direction.
        if (v == null && h == null && selected != null && selected.type == ElementType.Seg && currentOperate == DesginOps.BrushFreeLine)
        {
            Vector3 dir = selected.vis[0].v - selected.vis[1].v;
            Vector3 b0 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v, dir, 1000f);
            Vector3 b1 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v, -dir, 1000f);
            lineDraw.Set(b0, b1, Color.yellow);
            float f = 0;
            snapPoint = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition), selected.vis[0].v, selected.vis[1].v, out f);
            mousePosition = camera.WorldToScreenPoint(snapPoint);
        }
        // The point is flattened to z 0 and normalized before it is stored or measured.
        snapPoint.z = 0;
        snapPoint = PolygonOperation.Specification(snapPoint);
        if (mouseFollow != null)
        {
            Rect r = mouseFollow.pixelInset;
            // The follow icon is offset 6 px left and down from the snapped cursor.
            r.x = mousePosition.x - cameraOffset.x - 6;
            r.y = mousePosition.y - cameraOffset.y - 6;
            mouseFollow.pixelInset = r;
        }
        //Connect to polygon
        if (curPolygon != null && curPolygon.vsLen > 0)
        {
            // Line brushes show a rubber band from the last vertex to the cursor. The rectangle
            // brush shows the four sides of the rectangle spanned diagonally from the first click
            // to the cursor; LoopData wraps the next index from 3 back to 0.
            if (op != DesginOps.BrushAutoRectangle)
            {
                Quads q = Quads.ParseQuads(curPolygon.vs[curPolygon.vsLen - 1], (camera.ScreenToWorldPoint(mousePosition)), 0.2f, 0.025f);
                lineDraw.ClearQuads();
                lineDraw.AddQuads(q);
            }
            else if (op == DesginOps.BrushAutoRectangle)
            {
                rect = new Vector3[4];
                lineDraw.ClearQuads();
                List<Vector3> vs = Utility.GetDiagonalLineRect(curPolygon.vs[0], snapPoint);
                LoopData ld = new LoopData(4);
                ld.isLoop = true;
                for (int j = 0; j < 4; j++)
                {
                    Quads q = Quads.ParseQuads(vs[j], vs[ld.NextNode(j)], 0.2f, 0.025f);
                    lineDraw.AddQuads(q);
                    rect[j] = vs[j];
                }
                
                lineDraw.Set(curPolygon.vs[0],  snapPoint, Color.yellow);
            }
        }
        if (Input.GetMouseButtonUp(0) && op != DesginOps.BrushAutoRectangle)
        {
            Database.userInfo.isSaved = false;
            if (curPolygon == null)
            {
                // Clicking an end vertex of an open polyline resumes drawing that polyline instead
                // of starting a new one. When IsSxtremePoint returns -1 the vertices are reversed,
                // so the clicked vertex becomes the last one. No point is added on this click.
                if (selected != null && !selected.controller.isLoop && selected.type == ElementType.Point)
                {
                    int type = selected.controller.IsSxtremePoint(selected.vis);
                    if (type != 0)
                    {
                        if (type == -1)
                        {
                            selected.controller.vs.Reverse();
                        }
                        curPolygon = selected.controller;
                        curMeasure = new PolygonMeasureObject(measureDraw, curPolygon);
                        return;
                    }
                }
            }

            bool isNewPoly = false;
            if (curPolygon == null)
            {
                curPolygon = CreateNewPolygon();
                curMeasure = new PolygonMeasureObject(measureDraw, curPolygon);
                isNewPoly = true;
            }
            // A click within 0.2 units of the first vertex closes the shape. SplitExecute may
            // split it against other polygons; the undo history then records either the split or a
            // plain change, and nothing when error is set. The stroke ends in selection mode.
            if (curPolygon.vsLen > 0 && (curPolygon.vs[0] - snapPoint).magnitude < 0.2f)
            {
                bool error;
                List<int> newids = PL_Polygon.SplitExecute(curPolygon, polygons, out error);
                if (newids != null)
                {
                    SystemUndo.PolygonSplit(curPolygon, newids);
                }
                else if (!error)
                {
                    SystemUndo.SimplePolygonChange(curPolygon);
                }
                curPolygon = null;
                if (curMeasure != null)
                {
                    curMeasure.Clear();
                    curMeasure = null;
                }
                ClearOp(DesginOps.Operate);
            }
            else
            {
                curPolygon.Add(snapPoint);
                // The first point of a new polygon is recorded as a creation, and later points as
                // changes.
                if (isNewPoly)
                {
                    SystemUndo.CreateObject(curPolygon);
                }
                else
                {
                    SystemUndo.SimplePolygonChange(curPolygon);
                }
            }
        }
        // The first click creates a one-vertex polygon; on that same click the distance is 0, so
        // no rectangle forms yet. A later click more than 0.2 units away replaces the vertices
        // with the four corners and closes the loop. An undo creation is recorded only when
        // ReBuild reports no merge.
        if (Input.GetMouseButtonUp(0) && op == DesginOps.BrushAutoRectangle)
        {
            if (curPolygon == null)
            {
                curPolygon = CreateNewPolygon();
                curMeasure = new PolygonMeasureObject(measureDraw, curPolygon);
                curPolygon.Add(snapPoint);
            }
            if (curPolygon.vsLen == 1)
            {
                if ((curPolygon.vs[0] - snapPoint).magnitude > 0.2f)
                {
                    curPolygon.vs = Utility.GetDiagonalLineRect(curPolygon.vs[0], snapPoint);
                    curPolygon.isLoop = true;
                    bool isMerge = curPolygon.ReBuild();
                    if (!isMerge)
                    {
                        SystemUndo.CreateObject(curPolygon);
                    }
                    ClearOp(DesginOps.Operate);
                    curPolygon = null;
                    if (curMeasure != null)
                    {
                        curMeasure.Clear();
                        curMeasure = null;
                    }
                }
            }
            Debug.LogError("XXXX");
            Database.userInfo.isSaved = false;
        }
        // A right release abandons the stroke. Points already placed stay in the plan.
        if (Input.GetMouseButtonUp(1))
        {
            ClearOp(DesginOps.Operate);
            curPolygon = null;
            if (curMeasure != null)
            {
                curMeasure.Clear();
                curMeasure = null;
            }
        }
        // Live measure: lengths of all placed segments plus the one ending at the cursor. For a
        // rectangle, two adjacent sides are also labelled in white and yellow, with the area at
        // the centre. Example: corners (0,0) and (4,3) show sides 4 and 3 and area "12.00".
        if (curPolygon != null)
        {
            List<Vector3> vs = new List<Vector3>();
            vs.AddRange(curPolygon.vs);
            Vector3 lastP = camera.ScreenToWorldPoint(mousePosition);
            lastP.z = 0;
            vs.Add(lastP);
            curMeasure.Clear();
            curMeasure.MeasureLineLength(PolygonMeasure.CreateMeasureData(vs), vs);
            if (rect != null)
            {
                List<Vector3> shortP = new List<Vector3>();
                shortP.Add(rect[0]);
                shortP.Add(rect[1]);
                List<Vector3[]> data = PolygonMeasure.CreateMeasureData(shortP, true);
                curMeasure.MeasureLineLength(data, 0, Color.white);
                shortP.Clear();
                shortP.Add(rect[1]);
                shortP.Add(rect[2]);
                data = PolygonMeasure.CreateMeasureData(shortP, true);
                curMeasure.MeasureLineLength(data, 0, Color.yellow);

                float area = PL_Polygon.GetArea(rect);
                Vector3 showAreaP = (rect[0] + rect[2])/2;
                curMeasure.ShowSimpleText(showAreaP, Mathf.Abs(area).ToString("f2"));
            }
        }
    }

    /// <summary>
    /// The polygon joins the list at once, so it renders and takes part in snapping while it is
    /// drawn.
    /// </summary>
    public Polygon CreateNewPolygon()
    {
        Polygon poly = new Polygon(camera, measureValueText, measureValueTextAngle, measureContainer, Database.defaultLightUrl, Database.curBuildLayer);
        poly.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.layerHeights[Database.curBuildLayer], Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);
        polygons.Add(poly);
        return poly;
    }

    /// <summary>
    /// Touch release for the free and rectangle brushes. The first touch creates a polygon from the
    /// snapped point; only the free brush records it as a creation at once, while a rectangle is
    /// recorded when it is completed.
    /// </summary>
    public void TouchHandlerBrushRelease(Vector3 mousePosition)
    {
        Debug.LogError("####");
        if (currentOperate != DesginOps.BrushFreeLine && currentOperate != DesginOps.BrushAutoRectangle)
            return;
        bool isJump = false;
        bool isJumpError = false;
        Vector3 snapPoint = GetSnapPoint(mousePosition);
        if (curPolygon == null)
        {
            curPolygon = new Polygon(camera, measureValueText, measureValueTextAngle, measureContainer, Database.defaultLightUrl, Database.curBuildLayer);
            curPolygon.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.layerHeights[Database.curBuildLayer], Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);
            curPolygon.Add(snapPoint);
            curMeasure = new PolygonMeasureObject(measureDraw, curPolygon);
            polygons.Add(curPolygon);
            if (currentOperate == DesginOps.BrushFreeLine)
            {
                SystemUndo.CreateObject(curPolygon);
            }
        }
        else
        {
            switch (currentOperate)
            {
                case DesginOps.BrushFreeLine:
                    List<int> newids = null;
                    // A free shape closes only with more than two vertices and a touch within 0.2
                    // units of the start; otherwise the point is appended. isJumpError marks that
                    // the stroke has finished.
                    if (curPolygon.vsLen > 2)
                    {
                        if ((curPolygon.vs[0] - snapPoint).magnitude < 0.2f)
                        {
                            newids = PL_Polygon.SplitExecute(curPolygon, polygons, out isJump);
                            isJumpError = true;
                        }
                        else
                        {
                            curPolygon.Add(snapPoint);
                        }
                    }
                    else
                    {
                        curPolygon.Add(snapPoint);
                    }
                    if (newids != null)
                    {
                        SystemUndo.PolygonSplit(curPolygon, newids);
                    }
                    else if (!isJump)
                    {
                        SystemUndo.SimplePolygonChange(curPolygon);
                    }
                    break;
                case DesginOps.BrushAutoRectangle:
                    if (curPolygon.vsLen == 1)
                    {
                        if ((curPolygon.vs[0] - snapPoint).magnitude > 0.2f)
                        {
                            //根据包围区域绘制矩形
                            curPolygon.vs = Utility.GetDiagonalLineRect(curPolygon.vs[0], snapPoint);
                            curPolygon.isLoop = true;
                            bool isMerge = curPolygon.ReBuild();
                            isJumpError = true;
                            if (!isMerge)
                            {
                                SystemUndo.CreateObject(curPolygon);
                            }
                        }
                    }
                    break;
            }
        }
        lineDraw.Clear();
        // A finished stroke resets the tool state, returns to selection mode and tells the touch
        // manager to stop drawing.
        if (isJumpError)
        {
            curPolygon = null;
            if (curMeasure != null)
            {
                curMeasure.Clear();
                curMeasure = null;
            }
            ClearOp(DesginOps.Operate);
            d2TouchManager.EndDrawline();
        }
        Debug.LogError("XXXX");
        Database.userInfo.isSaved = false;
    }

    /// <summary>
    /// Touch drag only updates the snap guides, the rubber band and the measures; nothing is
    /// stored.
    /// </summary>
    public void TouchHandlerBrushMove(Vector3 mousePosition)
    {
        GetSnapPoint(mousePosition);
    }

    /// <summary>
    /// Same snapping and guide logic as HandleBrush, but without the follow icon or click handling.
    /// It then draws the rubber band and measures, and returns the normalized snapped point.
    /// </summary>
    private Vector3 GetSnapPoint(Vector3 mousePosition)
    {
        lineDraw.Clear();
        Vector3 snapPoint = Vector3.zero;
        VectorIndex v = null;
        VectorIndex h = null;
        if (currentOperate == DesginOps.BrushLineSegment)
        {
            if (curPolygon != null && curPolygon.vsLen > 0)
            {
                Vector3 p = curPolygon.vs[curPolygon.vsLen - 1];
                snapPoint = Utility.CatchPositionStraight(camera.ScreenToWorldPoint(mousePosition), p, polygons, Database.snapRadius, out v, out h);
                mousePosition = camera.WorldToScreenPoint(snapPoint);
            }
            else
            {
                snapPoint = Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition), polygons, Database.snapRadius, out v, out h);
                mousePosition = camera.WorldToScreenPoint(snapPoint);
            }
        }
        else if (currentOperate == DesginOps.BrushFreeLine || currentOperate == DesginOps.BrushAutoRectangle)
        {
            snapPoint = Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition), polygons, Database.snapRadius, out v, out h);
            mousePosition = camera.WorldToScreenPoint(snapPoint);
        }
        if (v != null)
        {
            Vector3 sv = v.v - Vector3.up * 1000f;
            Vector3 ev = v.v + Vector3.up * 1000f;
            lineDraw.Set(sv, ev, Color.red);
        }
        if (h != null)
        {
            Vector3 sh = h.v - Vector3.right * 1000f;
            Vector3 eh = h.v + Vector3.right * 1000f;
            lineDraw.Set(sh, eh, Color.green);
        }
        if (v == null && h == null && selected != null && selected.type == ElementType.Seg && currentOperate == DesginOps.BrushFreeLine)
        {
            Vector3 dir = selected.vis[0].v - selected.vis[1].v;
            Vector3 b0 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v, dir, 1000f);
            Vector3 b1 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v, -dir, 1000f);
            lineDraw.Set(b0, b1, Color.yellow);
            float f = 0;
            snapPoint = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition), selected.vis[0].v, selected.vis[1].v, out f);
            mousePosition = camera.WorldToScreenPoint(snapPoint);
        }
        snapPoint.z = 0;
        snapPoint = PolygonOperation.Specification(snapPoint);
        Vector3[] rect = SetLineHint(snapPoint);
        SetLineMeasure(snapPoint, rect);
        return snapPoint;
    }

    /// <summary>
    /// Returns the rectangle's four corners in rectangle mode so SetLineMeasure can label them. In
    /// free mode it returns null after drawing the single rubber band, and also returns null when
    /// there is no started polygon.
    /// </summary>
    private Vector3[] SetLineHint(Vector3 snapPoint)
    {
        Vector3[] rectVs = null;
        if (curPolygon != null && curPolygon.vsLen > 0)
        {
            if (currentOperate == DesginOps.BrushFreeLine)
            {
                Quads q = Quads.ParseQuads(curPolygon.vs[curPolygon.vsLen - 1], (snapPoint), 0.2f, 0.025f);
                lineDraw.ClearQuads();
                lineDraw.AddQuads(q);
            }
            else if (currentOperate == DesginOps.BrushAutoRectangle)
            {
                rectVs = new Vector3[4];
                lineDraw.ClearQuads();
                List<Vector3> vs = Utility.GetDiagonalLineRect(curPolygon.vs[0], (snapPoint));
                LoopData ld = new LoopData(4);
                ld.isLoop = true;
                for (int j = 0; j < 4; j++)
                {
                    Quads q = Quads.ParseQuads(vs[j], vs[ld.NextNode(j)], 0.2f, 0.025f);
                    lineDraw.AddQuads(q);
                    rectVs[j] = vs[j];
                }
                lineDraw.Set(curPolygon.vs[0], (snapPoint), Color.yellow);
            }
        }
        return rectVs;
    }

    /// <summary>
    /// Measures the placed vertices plus the snapped point, then the rectangle's two sides and area
    /// when corners were given.
    /// </summary>
    private void SetLineMeasure(Vector3 snapPoint, Vector3[] rectVs)
    {
        if (curPolygon != null)
        {
            List<Vector3> vs = new List<Vector3>();
            vs.AddRange(curPolygon.vs);
            vs.Add(snapPoint);
            if (curMeasure != null)
            {
                curMeasure.Clear();
                curMeasure.MeasureLineLength(PolygonMeasure.CreateMeasureData(vs), vs);
            }
            if (rectVs != null)
            {
                List<Vector3> shortP = new List<Vector3>();
                shortP.Add(rectVs[0]);
                shortP.Add(rectVs[1]);
                List<Vector3[]> data = PolygonMeasure.CreateMeasureData(shortP, true);
                curMeasure.MeasureLineLength(data, 0, Color.white);
                shortP.Clear();
                shortP.Add(rectVs[1]);
                shortP.Add(rectVs[2]);
                data = PolygonMeasure.CreateMeasureData(shortP, true);
                curMeasure.MeasureLineLength(data, 0, Color.yellow);

                float area = PL_Polygon.GetArea(rectVs);
                Vector3 showAreaP = (rectVs[0] + rectVs[2]) / 2;
                curMeasure.ShowSimpleText(showAreaP, Mathf.Abs(area).ToString("f2"));
            }
        }

    }
    //门创建
    private void HandleCreateDoor(Vector3 mousePosition)
    {
        if (curDWProperty != null)
        {
            HandleDoorAndWindow(mousePosition, curDWProperty);
        }
    }
    //窗创建
    private void HandleCreateWindow(Vector3 mousePosition)
    {
        if (curDWProperty != null)
        {
            HandleDoorAndWindow(mousePosition, curDWProperty);
        }
    }
    /// <summary>
    /// 处理门窗的创建
    /// </summary>
    public void HandleDoorAndWindow(Vector3 mousePosition, DoorWindowProperty dwp)
    {
        if (mouseFollow != null) 
        { 
            Rect r = mouseFollow.pixelInset;
            r.x = mousePosition.x - cameraOffset.x - 6;
            r.y = mousePosition.y - cameraOffset.y - 6;
            mouseFollow.pixelInset = r; }        
        if (selected != null && selected.type == ElementType.Seg) 
        {
            Vector3 one = selected.vis[0].v;
            Vector3 two = selected.vis[1].v;
            if ((one - two).magnitude <= dwp.width)
            {
                return;//NOT PASS
            }
            float t;
            //mouse footpoint
            Vector3 footPoint = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition), one, two, out t);
            //Whether on shape
            if (t < 0 || t > 1)
            {
                return;//NOT PASS
            }
            List<HoleData> hds = HoleData.FindByIndex(selected.controller.holes, selected.vis[0].index, selected.vis[1].index);
            List<Vector3[]> vvs = new List<Vector3[]>();
            foreach (HoleData hd in hds)
            {
                vvs.Add(new Vector3[] { hd.holeP0, hd.holeP1 });
            }
            //洞内部成员
            //从start遍历所有洞，得到可供放的间隙数组
            List<Vector3[]> segments = new List<Vector3[]>();
            // Gaps run from the segment start to the first hole, between consecutive holes and
            // from the last hole to the segment end. With no holes the list stays empty and the
            // whole segment is used.
            for (int i = 0; i < vvs.Count; i++)
            {
                if (i == 0)
                {
                    segments.Add(new Vector3[] { one, vvs[i][0]});
                }
                if (i == vvs.Count - 1)
                {
                    segments.Add(new Vector3[] { vvs[i][1], two});
                }
                else
                {
                    segments.Add(new Vector3[] { vvs[i][1], vvs[i + 1][0]});
                }
            }
            Vector3[] seg = null;
            foreach (var v in segments)
            {
                float t1;
                GeometryLib.GetFootpoint(footPoint, v[0], v[1], out t1);
                if (t1 >= 0 && t1 <= 1)
                {
                    seg = new Vector3[]{v[0], v[1]};
                }
            }
            if (seg != null)
            {
                if ((seg[0] - seg[1]).magnitude < dwp.width + Database.holeGap)
                {
                    return;
                }
                one = seg[0];
                two = seg[1];
            }
            else if (vvs.Count > 0)
            {
                return;
            }
            // The usable span shrinks by half the opening at each end, so the opening's centre can
            // only sit where the whole opening fits. Example: a 4-unit gap with a width of 1
            // leaves 0.5..3.5, and a foot at 0.3 is rejected.
            one = HomeTypeCore.Utility.MovePointAlongDir(one, two - one, dwp.width * 0.5f);
            two = HomeTypeCore.Utility.MovePointAlongDir(two, one - two, dwp.width * 0.5f);
            float tt;
            GeometryLib.GetFootpoint(footPoint, one, two, out tt);
            if (tt < 0 || tt > 1)
            {
                return; //NOT PASS
            }
            lineDraw.Set(one, two, Color.blue);  
            // A release creates the hole at t, the foot's distance from the first vertex divided
            // by the segment length, so 0..1 along the segment. Balcony outlines never receive
            // holes.
            if (Input.GetMouseButtonUp(0) && !selected.controller.isBalcony)
            {
                DoorDirction dd = DoorDirction.None;
                t = (footPoint - selected.vis[0].v).magnitude / (selected.vis[0].v - selected.vis[1].v).magnitude;
                if (currentOperate == DesginOps.CreateDoorWidth)
                {
                    HoleData hd = selected.controller.CreateDoorData(t, selected.vis[0].index, selected.vis[1].index, dd, dwp);
                }
                else if (currentOperate == DesginOps.CreateWindowWidth)
                {
                    HoleData hd = selected.controller.CreateWindowData(t, selected.vis[0].index, selected.vis[1].index, dd, dwp);
                }
                SystemUndo.SimplePolygonChange(selected.controller);
                Database.userInfo.isSaved = false;
            }
            if (curMeasure == null)
            {
                curMeasure = new PolygonMeasureObject(measureDraw, measureValueText, measureValueTextAngle, measureContainer, camera);
            }
            // The measure shows the distances from each segment end to the cursor foot.
            List<Vector3> pos = new List<Vector3>();
            pos.Add(selected.vis[0].v);
            pos.Add(footPoint);
            pos.Add(selected.vis[1].v);
            curMeasure.Clear();
            curMeasure.MeasureLineLength(PolygonMeasure.CreateMeasureData(pos), pos);
        }
        else
        {
            //清除显示
            lineDraw.Clear();
            if (curMeasure != null)
            {
                curMeasure.Clear();
            }
            curMeasure = null;
        }
    }
    /// <summary>
    /// 是否允许创建
    /// </summary>
    public bool IsAllow(Vector3 mousePosition, DoorWindowProperty dwp)
    {

        if (selected != null && selected.type == ElementType.Seg)
        {
            Vector3 one = selected.vis[0].v;
            Vector3 two = selected.vis[1].v;
            if ((one - two).magnitude <= dwp.width)
            {
                return false;//NOT PASS
            }
            float t;
            //mouse footpoint
            Vector3 footPoint = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition), one, two, out t);
            //Whether on shape
            if (t < 0 || t > 1)
            {
                return false;//NOT PASS
            }
            List<HoleData> hds = HoleData.FindByIndex(selected.controller.holes, selected.vis[0].index, selected.vis[1].index);
            List<Vector3[]> vvs = new List<Vector3[]>();
            foreach (HoleData hd in hds)
            {
                vvs.Add(new Vector3[] { hd.holeP0, hd.holeP1 });
            }
            //洞内部成员
            //从start遍历所有洞，得到可供放的间隙数组
            List<Vector3[]> segments = new List<Vector3[]>();
            for (int i = 0; i < vvs.Count; i++)
            {
                if (i == 0)
                {
                    segments.Add(new Vector3[] { one, vvs[i][0] });
                }
                if (i == vvs.Count - 1)
                {
                    segments.Add(new Vector3[] { vvs[i][1], two });
                }
                else
                {
                    segments.Add(new Vector3[] { vvs[i][1], vvs[i + 1][0] });
                }
            }
            Vector3[] seg = null;
            foreach (var v in segments)
            {
                float t1;
                GeometryLib.GetFootpoint(footPoint, v[0], v[1], out t1);
                if (t1 >= 0 && t1 <= 1)
                {
                    seg = new Vector3[] { v[0], v[1] };
                }
            }
            if (seg != null)
            {
                if ((seg[0] - seg[1]).magnitude < dwp.width + Database.holeGap)
                {
                    return false;
                }
                one = seg[0];
                two = seg[1];
            }
            one = HomeTypeCore.Utility.MovePointAlongDir(one, two - one, dwp.width * 0.5f);
            two = HomeTypeCore.Utility.MovePointAlongDir(two, one - two, dwp.width * 0.5f);
            float tt;
            GeometryLib.GetFootpoint(footPoint, one, two, out tt);
            if (tt < 0 || tt > 1)
            {
                return false;//NOT PASS
            }
            if (curMeasure == null)
            {
                curMeasure = new PolygonMeasureObject(measureDraw, measureValueText, measureValueTextAngle, measureContainer, camera);
            }
            List<Vector3> pos = new List<Vector3>();
            pos.Add(selected.vis[0].v);
            pos.Add(footPoint);
            pos.Add(selected.vis[1].v);
            curMeasure.Clear();
            curMeasure.MeasureLineLength(PolygonMeasure.CreateMeasureData(pos), pos);
            return true;
        }
        return false;
    }
    //门窗创建
    public void TouchDoorAndWindow(Vector3 mousePosition, DoorWindowProperty dwp)
    {
        DoorDirction dd = DoorDirction.None;
        Vector3 v1 = selected.vis[0].v;
        Vector3 v2 = selected.vis[1].v;
        //mouse footpoint
        float t;
        Vector3 footPoint = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition), v1, v2, out t);
        t = (footPoint - selected.vis[0].v).magnitude / (selected.vis[0].v - selected.vis[1].v).magnitude;
        if (currentOperate == DesginOps.CreateDoorWidth)
        {
            HoleData hd = selected.controller.CreateDoorData(t, selected.vis[0].index, selected.vis[1].index, dd, dwp);
        }
        else if (currentOperate == DesginOps.CreateWindowWidth)
        {
            HoleData hd = selected.controller.CreateWindowData(t, selected.vis[0].index, selected.vis[1].index, dd, dwp);
        }
        Database.userInfo.isSaved = false;
        SystemUndo.SimplePolygonChange(selected.controller);
        ClearOp();
    }

    private void HandleCreateStairs(Vector3 mousePosition)
    {
        lineDraw.Clear();
        lineDraw.ClearQuads();
        // Stairs need a selected face that is not a balcony. The stair rectangle follows the
        // cursor, and a release adds it to that face's polygon and returns to selection mode.
        if (curDWProperty != null && selected != null && selected.type == ElementType.Face && !selected.controller.isBalcony)
        {
            Vector3 wp = camera.ScreenToWorldPoint(mousePosition);
            wp.z = 0;
            curDWProperty.drawRect.center = wp;
            lineDraw.DrawQuadsLines(new List<Quads>() { Quads.ParseQuads(curDWProperty.drawRect) }, Color.yellow);
            if (Input.GetMouseButtonUp(0))
            {
                selected.controller.CreateStairsData(curDWProperty.drawRect, curDWProperty);
                SystemUndo.SimplePolygonChange(selected.controller);
                ClearOp(DesginOps.Operate);
                Debug.LogError("XXXX");
                Database.userInfo.isSaved = false;
            }
        }
        else
        {
            lineDraw.Clear();
            lineDraw.ClearQuads();
            if (curMeasure != null)
            {
                curMeasure.Clear();
            }
            curMeasure = null;
        }
    }

    private void HandleCreateLabel(Vector3 mousePosition)
    {
        if (curDWProperty != null && selected != null && selected.type == ElementType.Face)
        {
            // Labels are switched on so a newly placed label is visible. It is stored at the
            // release point and tied to the clicked face object's instance id.
            Database.showLabel = true;
            if (Input.GetMouseButtonUp(0))
            {
                Vector3 wp = camera.ScreenToWorldPoint(mousePosition);
                wp.z = 0;
                selected.controller.CreateLabelData(wp, curDWProperty.mid, selected.obj.GetInstanceID());
                SystemUndo.SimplePolygonChange(selected.controller);
                selected = null;
                ClearOp(DesginOps.Operate);
                Debug.LogError("XXXX");
                Database.userInfo.isSaved = false;
            }
        }
    }

    private void HandleCreatePost(Vector3 mousePosition)
    {
        if (curDWProperty != null && curDWProperty.postType == PostType.Rectangle)
        {
            HandleCreatePost_Rectangle(mousePosition);
        }
        else if (curDWProperty != null && curDWProperty.postType == PostType.Circular)
        {
            HandleCreatePost_Circular(mousePosition);
        }
    }

    /// <summary>
    /// The post rectangle follows the cursor. On release its corners go in the order (xMin,yMin),
    /// (xMin,yMax), (xMax,yMax), (xMax,yMin); example: a 0.4 square at (2,3) gives (1.8,2.8),
    /// (1.8,3.2), (2.2,3.2), (2.2,2.8). CreateHome then builds a closed post polygon from them.
    /// </summary>
    private void HandleCreatePost_Rectangle(Vector3 mousePosition)
    {
        lineDraw.Clear();
        lineDraw.ClearQuads();
        if (curDWProperty != null)
        {
            Vector3 wp = camera.ScreenToWorldPoint(mousePosition);
            wp.z = 0;
            curDWProperty.drawRect.center = wp;
            lineDraw.DrawQuadsLines(new List<Quads>() { Quads.ParseQuads(curDWProperty.drawRect) }, Color.yellow);
            if (Input.GetMouseButtonUp(0))
            {
                curDWProperty.drawRect.center = wp;
                Rect r = curDWProperty.drawRect;
                List<Vector3> vs = new List<Vector3>();
                vs.Add(new Vector3(r.xMin, r.yMin, 0));
                vs.Add(new Vector3(r.xMin, r.yMax, 0));
                vs.Add(new Vector3(r.xMax, r.yMax, 0));
                vs.Add(new Vector3(r.xMax, r.yMin, 0));
                bool m;
                Polygon p = CreateHome(vs, Utility.CreatePostData(curDWProperty, wp), out m);
                SystemUndo.CreateObject(p);
                ClearOp(DesginOps.Operate);
                Debug.LogError("XXXX");
                Database.userInfo.isSaved = false;
            }
        }
        else
        {
            lineDraw.Clear();
            lineDraw.ClearQuads();
            if (curMeasure != null)
            {
                curMeasure.Clear();
            }
            curMeasure = null;
        }
    }
    /// <summary>
    /// A circle preview follows the cursor. On release the outline is approximated with
    /// postSubdivision points around wp and built as a post polygon.
    /// </summary>
    private void HandleCreatePost_Circular(Vector3 mousePosition)
    {
        lineDraw.Clear();
        if (curDWProperty != null)
        {
            Vector3 wp = camera.ScreenToWorldPoint(mousePosition);
            wp.z = 0;
            lineDraw.SetCircle(wp, curDWProperty.radius, Color.yellow);
            if (Input.GetMouseButtonUp(0))
            {
                bool m;
                Polygon p = CreateHome(Utility.GetCircular(wp, curDWProperty.radius, Database.postSubdivision), Utility.CreatePostData(curDWProperty, wp), out m);
                SystemUndo.CreateObject(p);
                ClearOp(DesginOps.Operate);
                Debug.LogError("XXXX");
                Database.userInfo.isSaved = false;
            }
        }
        else
        {
            lineDraw.Clear();
            if (curMeasure != null)
            {
                curMeasure.Clear();
            }
            curMeasure = null;
        }
    }

    /// <summary>
    /// The template mesh follows the cursor at z -6, offset by its bounds centre so the cursor sits
    /// in its middle. On release its outline becomes a new polygon, recorded in undo only when it
    /// did not merge.
    /// </summary>
    private void HandleDragHome(Vector3 mousePosition)
    {
        Vector3 wp = camera.ScreenToWorldPoint(mousePosition);
        wp.z = -6f;
        Bounds b = htc.gameObject.renderer.bounds;
        htc.gameObject.transform.position = wp - htc.bounds.center;
        if (Input.GetMouseButtonUp(0))
        {
            List<Vector3> vc = htc.GetVector();
            bool m;
            Polygon p = CreateHome(vc, out m);
            if (!m)
            {
                SystemUndo.CreateObject(p);
            }
            Debug.LogError("XXXX");
            Database.userInfo.isSaved = false;
            ClearOp(DesginOps.Operate);
        }
    }

    /// <summary>
    /// Builds a closed polygon on the current floor from normalized vertices, marking it as a post
    /// when pd is given. curPolygon is left pointing at it, so callers follow with ClearOp. merge
    /// reports what ReBuild returned.
    /// </summary>
    public Polygon CreateHome(List<Vector3> vs, PostData pd, out bool merge)
    {
        curPolygon = new Polygon(camera, measureValueText, measureValueTextAngle, measureContainer, Database.defaultLightUrl, Database.curBuildLayer);
        curPolygon.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.layerHeights[Database.curBuildLayer], Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);
        polygons.Add(curPolygon);
        vs = PolygonOperation.Specification(vs);
        curPolygon.vs = vs;
        curPolygon.isLoop = true;
        if (pd != null)//post
        {
            curPolygon.isPost = true;
            curPolygon.pd = pd;
        }
        Debug.LogError("XXXX");
        Database.userInfo.isSaved = false;
        merge = curPolygon.ReBuild();

        return curPolygon;
    }

    public Polygon CreateHome(List<Vector3> vs, out bool merge)
    {
        return CreateHome(vs, null, out merge);
    }

    /// <summary>
    /// Destroys each polygon's objects and removes it from the list; null entries are skipped. No
    /// undo record is written.
    /// </summary>
    public void DeletePolygons(List<Polygon> dels)
    {
        foreach (Polygon p in dels)
        {
            if (p != null)
            {
                p.ClearAllGameObjects(true);
                polygons.Remove(p);
            }
        }
    }

    /// <summary>
    /// Each left release stores one world point and places a marker in UI space. After the second
    /// point, the typed real distance is read. int.TryParse writes 0 for text that is not a number,
    /// so such input, like any value of 0 or less, cancels calibration.
    /// </summary>
    private void HandleAccurateZoom()
    {
        if (Input.GetMouseButtonUp(0) && mouseOrder < 2)
        {
            mousePos[mouseOrder] = camera.ScreenToWorldPoint(Input.mousePosition);
            mouseOrder++;
            SetAccurateZoomIcons(uiCamera.ScreenToWorldPoint(Input.mousePosition));
            if (mouseOrder >= 2)
            {
                int value = 1000;
                int.TryParse(fixValue.value, out value);
                if (value > 0)
                {
                    StartCoroutine(StartAccurateZoom(value, Vector3.Distance(mousePos[0], mousePos[1])));
                }
                else
                {
                    sentcilPlane.GetComponent<StencilImagePlaneController>().State = StencilImagePlaneController.StencilState.Empty;
                    ClearOp(DesginOps.None);
                }
            }
        }
    }

    /// <summary>
    /// Waits a frame and half a second so the second marker is visible. The stencil is then scaled
    /// by the typed value against the clicked distance, and the tool is left.
    /// </summary>
    IEnumerator StartAccurateZoom(int value, float dis)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        sentcilPlane.GetComponent<StencilImagePlaneController>().AccurateZoom(value, dis);
        sentcilPlane.GetComponent<StencilImagePlaneController>().State = StencilImagePlaneController.StencilState.Empty;
        ClearOp(DesginOps.None);
    }

    private void SetAccurateZoomIcons(Vector3 p)
    {
        GameObject go = NGUITools.AddChild(accurateZoomIconContainer, Resources.Load(sizep) as GameObject);
        go.transform.position = p;
    }

    /// <summary>
    /// Always removes child 0, because DestroyImmediate shifts the remaining children down at once;
    /// the count is taken once before the loop.
    /// </summary>
    private void ClearAccurateZoomIcons()
    {
        if (accurateZoomIconContainer == null)
        {
            return;
        }
        int count = accurateZoomIconContainer.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            DestroyImmediate(accurateZoomIconContainer.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Prepares a two-click calibration: clears old markers, puts the stencil into sizing state,
    /// and finds the UI camera under the marker container's root so markers land where clicked.
    /// </summary>
    public void SetAccurateZoom()
    {
        ClearAccurateZoomIcons();
        sentcilPlane.GetComponent<StencilImagePlaneController>().State = StencilImagePlaneController.StencilState.DetermineSize;
        currentOperate = DesginOps.AccurateZoom;
        mousePos = new Vector3[2];
        mouseOrder = 0;
        uiCamera = accurateZoomIconContainer.transform.root.GetComponentInChildren<Camera>();
        Debug.Log(uiCamera);
    }
    /// <summary>
    /// Combines a newly closed plain room with the first overlapping room on the same floor. Error,
    /// sub-outlined, open, balcony and post shapes are excluded on both sides. Returns true after
    /// that first match, false if none matches.
    /// </summary>
    public bool GetCommBorders(Polygon curPoly)
    {
        //判断前提
        if (curPoly.IsError)
            return false;
        if (curPoly.subvs != null)
            return false;
        if (!curPoly.isLoop)
            return false;
        if (curPoly.isBalcony)
            return false;
        if (curPoly.isPost)
            return false;
        for (int i = 0; i < polygons.Count; i++)
        {
            if (curPoly.buildLayer != polygons[i].buildLayer)
                continue;
            if (curPoly.id == polygons[i].id)
                continue;
            if (!polygons[i].isLoop || !curPoly.isLoop)
                continue;
            if ((polygons[i].vsLen < 3) || (curPoly.vsLen < 3))
                continue;
            if (polygons[i].subvs != null && curPoly.subvs != null)
                continue;
            if (polygons[i].isPost)
                continue;
            if (polygons[i].isBalcony)
                continue;
            if (polygons[i].IsError && polygons[i].subvs == null)
            {
                continue;
            }
            int curId = curPoly.id;
            Polygon divideWall;
            List<Vector3> top;
            List<Vector3> bottom;
            List<List<Vector3>> upStaggeredVector;
            if (PolygonOperation.PolygonsCalculate(curPoly, polygons[i], out divideWall, out top, out bottom, out upStaggeredVector, this))
            {
                // Each raised sub-outline is fitted to the new bottom outline, then every later
                // sub-outline is fitted against each earlier one, so they end up consistent with
                // each other.
                if (bottom != null && upStaggeredVector != null)
                {
                    for (int up = 0; up < upStaggeredVector.Count; up++)
                    {
                        upStaggeredVector[up] = Utility.AdjustVector(upStaggeredVector[up], bottom);
                    }
                    for (int up1 = 0; up1 < upStaggeredVector.Count; up1++)
                    {
                        for (int up2 = upStaggeredVector.Count - 1; up2 >= up1; up2--)
                        {
                            if (up1 == up2)
                            {
                                continue;
                            }
                            upStaggeredVector[up2] = Utility.AdjustVector(upStaggeredVector[up2], upStaggeredVector[up1]);
                        }
                    }
                    
                }
                // An old divide wall reported by the calculation is removed by selecting it as a
                // face and reusing OnDelete, which also replaces selected.
                if (divideWall != null)
                {
                    Debug.LogError("Delllll");
                    Polygon host = polygons[i];
                    selected = new SelectedElement(null, null, divideWall, ElementType.Face);
                    OnDelete();
                    i = polygons.IndexOf(host);
                }
                //当选中的是分割墙时，当多边形在分割墙内部创建时
                if (top != null)
                {
                    // With a top result, curPoly turns into an open divide-wall line without
                    // sub-outlines or holes, linked from the host room, and a snapshot is kept in
                    // initPolygon. Without one, curPoly is deleted.
                    curPoly.vs = top;
                    curPoly.isLoop = false;
                    curPoly.subvs = null;
                    curPoly.holes.Clear();
                    curPoly.ReBuild();
                    curPoly.divideWallIds.Clear();
                    polygons[i].divideWallIds.Add(curPoly.id);

                    curPoly.initPolygon = new Polygon();
                    Polygon.CopyData(curPoly, curPoly.initPolygon);
                }
                else
                {
                    List<Polygon> dels = new List<Polygon>();
                    dels.Add(curPoly);
                    DeletePolygons(dels);
                    curPoly = null;
                }
                // The host room takes the new outline and sub-outlines, loses holes that no longer
                // fit and resets its balcony indices. Copies of the divide-wall vertices go into
                // both its wall lists before it is rebuilt and snapshotted.
                if (bottom != null)
                {
                    polygons[i].vs = bottom;
                    polygons[i].subvs = upStaggeredVector;
                    polygons[i].DeleteHolesWhenChange(bottom);
                    polygons[i].balconyVsIndex = new List<int[]>();
                    if (top != null)
                    {
                        if (polygons[i].divideWallsVs == null)
                        {
                            polygons[i].divideWallsVs = new List<List<Vector3>>();
                        }
                        polygons[i].divideWallsVs.Add(Utility.CopyVectorList(top));
                    }
                    if (top != null)
                    {
                        if (polygons[i].dwDatas == null)
                        {
                            polygons[i].dwDatas = new List<DivideWalls>();
                        }
                        DivideWalls dw = new DivideWalls();
                        dw.vs = Utility.CopyVectorList(top);
                        polygons[i].dwDatas.Add(dw);
                    }
                    //传入null触发多边形的重新构建
                    polygons[i].ReBuild();
                    polygons[i].initPolygon = new Polygon();
                    Polygon.CopyData(polygons[i], polygons[i].initPolygon);
                }
                // Recorded as one merge entry; curPoly may be null here when it was absorbed.
                SystemUndo.PolygonMerge(polygons[i], curPoly);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each polygon decides its own visibility from the current floor index.
    /// </summary>
    public void ShowHidePolygonsByLayer()
    {
        foreach (Polygon p in polygons)
        {
            p.SetVisibility(Database.curBuildLayer);
        }
    }

    public void OnLabelSwitch()
    {
        ClearOp(DesginOps.Operate);
    }

    /// <summary>
    /// Sets the height (y) of every stored light position to its polygon's floor height, so lights
    /// follow floor-height edits before the 3D view.
    /// </summary>
    public void RefreshDefaultLightHeight()
    {
        foreach (Polygon p in polygons)
        {
            if (p.lightPos != null)
            {
                for (int i = 0; i < p.lightPos.Count; i++)
                {
                    Vector3 oldPos = p.lightPos[i];
                    oldPos.y = Database.layerHeights[p.buildLayer];
                    p.lightPos[i] = oldPos;
                }
            }
        }
    }

    /// <summary>
    /// For current-floor polygons whose stored height differs from the floor height, stair step
    /// counts are recalculated. Example: height 3 with stepRise 0.25 gives 12 steps, and stepLength
    /// 0.3 makes the run 3.6. GetTilingNum then sets the final count. The polygon keeps the new
    /// height and rebuilds.
    /// </summary>
    public void RefreshStairsLength()
    {
        foreach (Polygon p in polygons)
        {
            if (p.buildLayer == Database.curBuildLayer && p.stairsData != null && p.layerHeight != Database.layerHeights[Database.curBuildLayer])
            {
                foreach (StairsData data in p.stairsData)
                {
                    if (data.type == StairsType.Stairs)
                    {
                        if (data.stepRise != 0)
                        {
                            data.tilingNum = (int)(Database.layerHeights[Database.curBuildLayer] / data.stepRise);
                        }
                        data.floorRect.height = data.tilingNum * data.stepLength;
                    }
                    data.tilingNum = StairsData.GetTilingNum(data, Database.layerHeights[Database.curBuildLayer]);
                }
                p.layerHeight = Database.layerHeights[Database.curBuildLayer];
                p.ReBuild();
            }
        }
    }

    /// <summary>
    /// Same recalculation for every floor using each polygon's own floor height. Straight stairs
    /// get run = steps × stepLength and width = stepWidth, and spiral stairs a square of twice
    /// stepWidth. The opening outline from GetStairsHole is rotated about the rectangle's centre by
    /// rectRotation and used for both the floor and ceiling holes.
    /// </summary>
    public void RefreshAllStairsLength()
    {
        foreach (Polygon p in polygons)
        {
            if (p.stairsData != null)
            {
                foreach (StairsData data in p.stairsData)
                {
                    if (data.type == StairsType.Stairs)
                    {
                        if (data.stepRise != 0)
                        {
                            data.tilingNum = (int)(Database.layerHeights[p.buildLayer] / data.stepRise);
                        }
                        data.floorRect.height = data.tilingNum * data.stepLength;
                        data.floorRect.width = data.stepWidth;
                    }
                    else if (data.type == StairsType.Spiral)
                    {
                        if (data.stepRise != 0)
                        {
                            data.tilingNum = (int)(Database.layerHeights[p.buildLayer] / data.stepRise);
                        }
                        data.floorRect.width = data.stepWidth * 2;
                        data.floorRect.height = data.stepWidth * 2;
                    }
                    data.tilingNum = StairsData.GetTilingNum(data, Database.layerHeights[p.buildLayer]);

                    Rect r = data.floorRect;
                    Vector3[] bbox = new Vector3[4];
                    bbox[0] = new Vector3(r.xMin, r.yMin, 0);
                    bbox[1] = new Vector3(r.xMin, r.yMax, 0);
                    bbox[2] = new Vector3(r.xMax, r.yMax, 0);
                    bbox[3] = new Vector3(r.xMax, r.yMin, 0);
                    bbox = StairsData.GetStairsHole(data.type, r, data.holeRadius, Database.stairsHoledivision).ToArray();
                    if (data.rectRotation != 0)
                    {
                        bbox = HomeTypeCore.Utility.RotateVS(bbox, data.rectRotation, r.center);
                    }
                    data.floorHole = bbox;
                    data.ceilingHole = bbox;
                }
            }
        }
    }
} 
