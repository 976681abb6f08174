// Scene "<isTouch>HomeDesign", the 2D plan editor: the plan camera "CameraDesign" with
// CameraDesignController (the scene's main camera; ElementController, StencilManager and
// StencilImagePlaneController find it by name), the stencil picture plane, the template-room preview
// (HomeTempletsCreater), "CommScript" handing host commands to the editor, and the editor's UI
// "UI_Design_Root" with its camera "Camera" (the scene UI camera NGUICommUIController looks for on
// Layer_18), the measure labels' container, the ruler (NGUIRule), the area labels, the wall length and
// floor step menus, the accurate zoom input, the select/move toggles, the storey list, the buttons
// of the tools, of 3D, of the plan aids (grid, measures, centring) and of the stencil picture, and the
// pickers of windows, doors, stairs, posts, labels and template rooms.
// The plan's own objects (Polygon_<id>, HomeRoot_<id>) are made by the scripts at run time.
using System;
using HomeTypeCore;
using UnityEngine;

namespace Player.Scenes
{
    public static class HomeDesignScene
    {
        public const string Name = "HomeDesign";

        public static void Build()
        {
            // The plan camera looks along +z at the XY plane (the grid lies at z 100).
            GameObject camGo = SceneKit.Root("CameraDesign");
            camGo.tag = "MainCamera";
            camGo.transform.position = new Vector3(0f, 0f, -10f);
            Camera cam = SceneKit.Add<Camera>(camGo);
            cam.orthographic = true;
            cam.orthographicSize = 5f;
            cam.nearClipPlane = 0.3f;
            cam.farClipPlane = 1000f;
            cam.cullingMask = ~(SceneKit.Mask(LayerName.Layer_15, LayerName.Layer_16, LayerName.Layer_17, LayerName.Layer_18,
                LayerName.UI_Mid, LayerName.UI_Max, LayerName.RightPopUp) | (1 << SceneKit.LayerOf(LayerName.UI)));
            CameraDesignController cdc = SceneKit.Add<CameraDesignController>(camGo);

            // The editor's UI.
            int uiLayer = SceneKit.LayerOf(LayerName.Layer_18);
            GameObject ui = SceneKit.UIRootObject("UI_Design_Root", uiLayer, 1 << uiLayer, out UICamera uiCamera);
            cdc.measureContainer = SceneKit.Child(ui, "MeasureContainer");
            GameObject rule = SceneKit.Child(ui, "Rule");
            SceneKit.Add<NGUIRule>(rule);
            SceneKit.Sprite(rule, "Sprite", 100, 8);
            cdc.sendUICamera = new SignalSends();
            cdc.sendUICamera.receives = new ReceiverItem[] { new ReceiverItem { receiver = rule, action = "OnScale" } };

            GameObject area = SceneKit.Child(ui, "Area");
            cdc.nguiAreaNote = SceneKit.Label(area, "Note", "");
            cdc.nguiAreaText = SceneKit.Label(area, "Area", "");
            cdc.nguiTotalAreaText = SceneKit.Label(area, "TotalArea", "");

            // The wall length menu: the typed length in cm and which end moves (OnChangeLength's t1, t2, t3:
            // the start, the end, or both about the middle; Database.extendLineDir starts at the first).
            cdc.nguiLengthMenu = SceneKit.Hidden(ui, "LengthMenu");
            UIInput length = SceneKit.InputField(cdc.nguiLengthMenu, "Control_Input");
            UIToggle[] ends = Array.ConvertAll(new string[] { "MoveStart", "MoveEnd", "MoveBoth" }, end => SceneKit.Toggle(cdc.nguiLengthMenu, end));
            foreach (UIToggle end in ends) end.group = 2;
            ends[0].value = true;
            Submit(cdc.nguiLengthMenu, length, cdc, "OnChangeLength", ends[0], ends[1], ends[2], length);
            // The floor step menu of the selected room: the step on or off and its height in cm.
            cdc.nguiStaggeredMenu = SceneKit.Hidden(ui, "StaggeredMenu");
            UIInput step = SceneKit.InputField(cdc.nguiStaggeredMenu, "Control_Input");
            Submit(cdc.nguiStaggeredMenu, step, cdc, "OnChangeStaggered", SceneKit.Toggle(cdc.nguiStaggeredMenu, "Control_Toggle"), step);

            cdc.accurateZoomUI = SceneKit.Hidden(ui, "AccurateZoom");
            cdc.fixValue = SceneKit.InputField(cdc.accurateZoomUI, "Control_Input");
            cdc.accurateZoomIconContainer = SceneKit.Child(ui, "AccurateZoomIcons");

            GameObject toolbar = SceneKit.Child(ui, "Toolbar");
            SceneKit.Add<NGUIDesign>(toolbar);
            NGUISelectAndMovePanelController selectMove = SceneKit.Add<NGUISelectAndMovePanelController>(SceneKit.Child(toolbar, "SelectAndMove"));
            selectMove.selectToggle = SceneKit.Toggle(selectMove.gameObject, "Select", selectMove, "OnChange");
            selectMove.moveToggle = SceneKit.Toggle(selectMove.gameObject, "Move", selectMove, "OnChange");
            selectMove.selectToggle.group = selectMove.moveToggle.group = 1;
            // The editor's tools: each button sends its message to the plan camera.
            foreach (string tool in new string[] { "OnMoveCanvas", "OnSelectObject", "OnBrushStraight", "OnBrushFree", "OnCreateDoor",
                "OnCreateWindow", "OnDelete", "OnRotation", "OnBalcony", "OnToHideSegment", "PopStaggeredMenu", "OnEnterRoom" })
            {
                SceneKit.Button(toolbar, tool, cdc, tool);
            }
            // The two-click rectangle and the stencil picture's mode, entered through ClearOp(op).
            foreach (string mode in new string[] { "BrushAutoRectangle", "Stencil" })
            {
                SceneKit.Button(toolbar, mode, cdc, "ClearOp", Enum.Parse(typeof(DesginOps), mode));
            }
            Pickers(toolbar);
            NGUIBuildController build = SceneKit.Add<NGUIBuildController>(SceneKit.Child(toolbar, "Build"));
            build.list = SceneKit.Add<UIPopupList>(SceneKit.Child(build.gameObject, "List"));
            build.uiAdd = SceneKit.Button(build.gameObject, "Add", build, "Add").gameObject;
            build.uiDelete = SceneKit.Button(build.gameObject, "Delete", build, "Delete").gameObject;
            build.input = SceneKit.InputField(build.gameObject, "Height");
            build.label = SceneKit.Label(build.gameObject, "Label", "");
            // The storey list offers every storey the plan may have; picking one, typing a height and
            // leaving the height field (NGUIHeightInput) reach the controller.
            foreach (string n in Database.layerNumers) build.list.items.Add("第" + n + "层");
            EventDelegate.Add(build.list.onChange, new EventDelegate(build, "ListChange"));
            EventDelegate.Add(build.input.onChange, new EventDelegate(build, "OnInputChange"));
            EventDelegate.Add(build.input.onSubmit, new EventDelegate(build, "OnInputSubmit"));
            SceneKit.Add<NGUIHeightInput>(build.input.gameObject);

            // Measure texts of the plan (tk2d) and the mouse pointer.
            cdc.measureValueText = SceneKit.Add<tk2dTextMesh>(SceneKit.Child(camGo, "MeasureValueText"));
            cdc.measureValueTextAngle = SceneKit.Add<tk2dTextMesh>(SceneKit.Child(camGo, "MeasureValueTextAngle"));
            GameObject pointer = SceneKit.Root("MousePointer");
            cdc.mousePointer = SceneKit.Add<GUITexture>(pointer);

            // The stencil picture plane: shown once a picture loads. A 10 x 10 plane in its x-z, turned to
            // face the plan camera (StencilManager scales its x and z to the picture, 1 pixel a centimetre).
            GameObject stencil = SceneKit.Root("StencilPlane");
            stencil.transform.position = new Vector3(0f, 0f, 99f);
            stencil.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
            Mesh plane = Plane();
            SceneKit.Add<MeshFilter>(stencil).mesh = plane;
            SceneKit.Add<MeshRenderer>(stencil).sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            SceneKit.Add<MeshCollider>(stencil).sharedMesh = plane;
            SceneKit.Add<StencilImagePlaneController>(stencil);
            cdc.sentcilPlane = stencil.transform;
            GameObject stencilManager = SceneKit.Root("StencilManager");
            SceneKit.Add<StencilManager>(stencilManager).stencil = stencil;

            // The template room preview, shown while a template is placed.
            GameObject templets = SceneKit.Root("HomeTemplets");
            SceneKit.Add<MeshFilter>(templets);
            SceneKit.Add<MeshRenderer>(templets).sharedMaterial = new Material(Shader.Find("Diffuse"));
            cdc.htc = SceneKit.Add<HomeTempletsCreater>(templets);

            // Host commands ("command=PRELOADHOMETYPE;...") go to the editor.
            GameObject comm = SceneKit.Root("CommScript");
            CommScript cs = SceneKit.Add<CommScript>(comm);
            cs.sendManager = new SignalSends();
            cs.sendManager.receives = new ReceiverItem[] { new ReceiverItem { receiver = camGo, action = "" } };

            PlanAids(toolbar, cdc);
            GameObject[] touch = Touch2D.Build(ui);

            SceneKit.Activate(comm, stencilManager, pointer, ui, camGo);
            SceneKit.Activate(touch);
        }

        /// The toolbar buttons of the plan aids and the stencil picture, and the start of the stencil's
        /// accurate zoom beside its length input.
        static void PlanAids(GameObject toolbar, CameraDesignController cdc)
        {
            foreach (string aid in new string[] { "OnShowGrid", "OnShowMeasure", "OnSetAlignCenter" })
            {
                SceneKit.Button(toolbar, aid, cdc, aid);
            }
            NGUIDesign design = toolbar.GetComponent<NGUIDesign>();
            SceneKit.Button(toolbar, "ImportPicture", design, "ImportPicture");
            SceneKit.Button(toolbar, "OnShowHideStencil", design, "OnShowHideStencil");
            SceneKit.Button(cdc.accurateZoomUI, "SetAccurateZoom", cdc, "SetAccurateZoom");
        }

        /// The menu's submit button and the Return key in its input both call `method` with the values given.
        static void Submit(GameObject menu, UIInput input, MonoBehaviour target, string method, params object[] values)
        {
            EventDelegate.Add(input.onSubmit, SceneKit.Button(menu, "Submit", target, method, values).onClick[0]);
        }

        /// The pickers of the plan's elements (tk2d panels): a button for each window, door, stairs and post
        /// the config defines, for each label text and for each template room. A click chooses what the
        /// next click on the plan places, and its mode.
        static void Pickers(GameObject toolbar)
        {
            Picker<WindowPanelController>(toolbar, "WindowPanel", Names("window", Database.defaultWindows.Count));
            Picker<ElementPanelController>(toolbar, "DoorPanel", Names("door", Database.defaultDoors.Count)).mode = DesginOps.CreateDoorWidth;
            Picker<ElementPanelController>(toolbar, "StairsPanel", Names("stairs", Database.defaultStairs.Count)).mode = DesginOps.CreateStairs;
            Picker<ElementPanelController>(toolbar, "PostPanel", Names("post", Database.defaultPost.Count)).mode = DesginOps.CreatePost;
            ElementPanelController labels = Picker<ElementPanelController>(toolbar, "LabelPanel", Names("label", Database.labelTexts.Length));
            labels.mode = DesginOps.CreateLabel;
            for (int i = 0; i < labels.buttons.Length; i++) SceneKit.Add<tk2dTextMesh>(labels.buttons[i].gameObject).text = Database.labelTexts[i];
            string[] templets = Array.ConvertAll(new int[] { 11, 12, 13, 21, 22, 23, 31, 32, 33 }, n => "Home" + n);
            Picker<ElementPanelController>(toolbar, "TempletPanel", templets).mode = DesginOps.AddTempletHome;
        }

        static T Picker<T>(GameObject parent, string name, string[] buttons) where T : PanelController
        {
            T panel = SceneKit.Add<T>(SceneKit.Child(parent, name));
            panel.buttons = Array.ConvertAll(buttons, b => SceneKit.Add<tk2dButton>(SceneKit.Child(panel.gameObject, b)));
            return panel;
        }

        /// prefix1 ... prefixN
        static string[] Names(string prefix, int count)
        {
            string[] names = new string[count];
            for (int i = 0; i < count; i++) names[i] = prefix + (i + 1);
            return names;
        }

        static Mesh Plane()
        {
            Mesh m = new Mesh();
            m.vertices = new Vector3[] { new Vector3(-5f, 0f, -5f), new Vector3(5f, 0f, -5f), new Vector3(5f, 0f, 5f), new Vector3(-5f, 0f, 5f) };
            m.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
            m.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
            m.RecalculateNormals();
            m.RecalculateBounds();
            return m;
        }
    }
}
