// Scene "<isTouch>3dView", the 3D view: the view camera "CameraView" with CameraViewController (its
// parent "ViewPlayer" carries the renderer NormalView reads) and the camera rigs of the view modes (the
// first-person rig "FirstPersonController" with its "FirstCamera", the third-person controller with its
// free-look rig, which the shared walk-through's NetController of View3dNet looks through too, the
// mini-map camera), "Manager" with ViewEventManager and the managers the host
// commands reach (CommScript's sendManager names it), "CommScript", the terrain with its trees, the
// undo container, and the view's UI "UI_View_Root" (camera on Layer_18) with View3dUIController and the
// panels and widgets CameraViewController shows and hides (the render cameras' in View3dRender), and the
// render-camera preview "RenderCamera" with its path animation. The house itself (HomeRoot_<id>) and the
// loaded doors and windows are made by the scripts at run time.
using HomeTypeCore;
using UnityEngine;

namespace Player.Scenes
{
    public static class View3dScene
    {
        public const string Name = "3dView";

        public static void Build()
        {
            // Host commands and the scripts' results meet in CommScript.
            GameObject comm = SceneKit.Root("CommScript");
            CommScript cs = SceneKit.Add<CommScript>(comm);
            GameObject manager = SceneKit.Root("Manager");
            cs.sendManager = Send(manager, "");

            // The view camera, a child of the body whose renderer NormalView reads.
            GameObject player = SceneKit.Root("ViewPlayer");
            SceneKit.Add<MeshRenderer>(player);
            GameObject camGo = SceneKit.Child(player, CameraName.CameraView.ToString());
            camGo.tag = "MainCamera";
            camGo.transform.position = new Vector3(0f, 10f, -10f);
            Camera cam = SceneKit.Add<Camera>(camGo);
            cam.fieldOfView = 60f;
            cam.nearClipPlane = 0.1f;
            cam.farClipPlane = 1000f;
            CameraViewController cvc = SceneKit.Add<CameraViewController>(camGo);
            cvc.sendComm = Send(comm, "UnityFun");
            cvc.floorMat = Resources.Load("Materials/3D/FloorMaterial") as Material;
            cvc.innerWallMat = Resources.Load("Materials/3D/InnerWallMaterial") as Material;
            cvc.outerWallMat = Resources.Load("Materials/3D/OuterWallMaterial") as Material;
            cvc.ceilingMat = Resources.Load("Materials/3D/CeilingMaterial") as Material;
            LimitArea(cs, cvc);

            // The managers the host commands reach.
            ViewEventManager vem = SceneKit.Add<ViewEventManager>(manager);
            vem.camera = cam;
            vem.sendComm = Send(comm, "UnityFun");
            LoadObjectController loc = SceneKit.Add<LoadObjectController>(manager);
            loc.commClip = new AnimationClip();
            loc.sendComm = Send(comm, "SendData");
            loc.sendCameraView = Send(camGo, "DeleteHoleObject");
            cvc.loc = loc;
            ModifyHomeManager mhm = SceneKit.Add<ModifyHomeManager>(manager);
            mhm.sendComm = Send(comm, "UnityFun");
            mhm.viewController = cvc;
            MaterialManager mm = SceneKit.Add<MaterialManager>(manager);
            mm.cameraViewController = cvc;
            mm.sendComm = Send(comm, "SendData");
            SceneKit.Add<ModifyCubemap>(manager).signalSend = Send(comm, "SendData");
            SceneKit.Add<SceneManager>(manager).sendComm = Send(comm, "SendData");
            SceneKit.Add<LoadXMLController>(manager).sendComm = Send(comm, "SendData");
            SceneKit.Add<LoadHomeTypeController>(manager);
            GameObject undo = SceneKit.Root("UndoContainer");

            // The first-person rig (TripView): walked by its motor, turned by the mouse, cruising by itself.
            GameObject first = SceneKit.Root("FirstPersonController");
            first.transform.position = new Vector3(0f, 1f, 0f);
            SceneKit.Add<CharacterController>(first);
            SceneKit.Add<NetCharacterMotor>(first);
            GameObject sphere = SceneKit.Root("TargetSphere");
            SceneKit.Add<NetFPSInputController>(first).sphere = sphere;
            SceneKit.Add<NetMouseLook>(first).axes = NetMouseLook.RotationAxes.MouseX;
            SceneKit.Add<AutoCruiseController>(first).sphere = sphere;
            GameObject firstCam = SceneKit.Child(first, "FirstCamera");
            firstCam.transform.localPosition = new Vector3(0f, 0.6f, 0f);
            SceneKit.Add<Camera>(firstCam).fieldOfView = 60f;
            SceneKit.Add<NetMouseLook>(firstCam).axes = NetMouseLook.RotationAxes.MouseY;
            cvc.firstPersonController = first;

            // The third-person controller and its free-look rig (ThirdView), off until ThirdView turns
            // the controller on and it makes the avatar.
            GameObject rig = SceneKit.Root("FreeLookCameraRig");
            SceneKit.Add<FreeLookCam>(rig);
            GameObject rigCam = SceneKit.Child(SceneKit.Child(rig, "Pivot"), "MainCamera");
            rigCam.transform.localPosition = new Vector3(0f, 0.5f, -3f);
            SceneKit.Add<Camera>(rigCam);
            rig.SetActive(false);
            cvc.rigCamera = rigCam;
            GameObject third = SceneKit.Root("ThirdController");
            ThirdControllerBase tcb = SceneKit.Add<ThirdControllerBase>(third);
            tcb.lookCameraRig = rig;
            tcb.thirdCamera = rigCam.camera;
            cvc.thirdController = tcb;

            // The ground around the house with its trees.
            GameObject terrainGo = SceneKit.Root("Terrain");
            Terrain terrain = SceneKit.Add<Terrain>(terrainGo);
            terrain.terrainData = new TerrainData();
            terrain.terrainData.splatPrototypes = new SplatPrototype[] { new SplatPrototype(), new SplatPrototype() };
            terrain.terrainData.treePrototypes = new TreePrototype[] { new TreePrototype() };
            SceneKit.Add<TerrainController>(terrainGo);
            cvc.terrain = terrain;
            tcb.terrain = terrain;
            View3dNet.Build(cvc, rig, rigCam.camera, terrain);

            // The mini-map camera over the house, following the walker.
            GameObject small = SceneKit.Root("SmallMapCamera");
            Camera smallCam = SceneKit.Add<Camera>(small);
            SmallMapController smc = SceneKit.Add<SmallMapController>(small);
            smc.firstCameraController = first.transform;
            cvc.smc = smc;
            cvc.smallCamera = smallCam;

            // The camera path preview.
            GameObject renderCamGo = SceneKit.Root("RenderCamera");
            cvc.renderCamera = SceneKit.Add<Camera>(renderCamGo);
            SceneKit.Add<Animation>(renderCamGo);

            // The view's UI.
            int uiLayer = SceneKit.LayerOf(LayerName.Layer_18);
            GameObject ui = SceneKit.UIRootObject("UI_View_Root", uiLayer, 1 << uiLayer, out UICamera uiCamera);
            View3dUIController v3d = SceneKit.Add<View3dUIController>(ui);
            v3d.signalSends = new SignalSends();
            v3d.viewModelCanvas = SceneKit.Hidden(ui, "ViewModes");
            v3d.rotationScale = SceneKit.Hidden(ui, "RotationScale");
            GameObject toolbar = SceneKit.Child(ui, "Toolbar");
            SceneKit.Button(toolbar, "ViewMode", v3d, "OnViewModeSelect");
            SceneKit.Button(v3d.viewModelCanvas, "BirdView", v3d, "OnBirdView");
            SceneKit.Button(v3d.viewModelCanvas, "RoomView", v3d, "OnRoomView");
            SceneKit.Button(v3d.viewModelCanvas, "TopView", v3d, "OnTopView");
            // The walk-through, reality and third-person views have no handler of View3dUIController:
            // their buttons call CameraSwitch with the mode.
            foreach (ViewModeName mode in new[] { ViewModeName.TripView, ViewModeName.RealityView, ViewModeName.ThirdView })
                SceneKit.Button(v3d.viewModelCanvas, mode.ToString(), cvc, "CameraSwitch", mode);
            SceneKit.Button(toolbar, "ToCenter", v3d, "OnToCenter");
            SceneKit.Button(toolbar, "DoorWindow", v3d, "OnDoorWindowSwitch");
            SceneKit.Button(toolbar, "HomeType", v3d, "OnEnterHomeType");
            cvc.nguiRotationScale = v3d.rotationScale;
            cvc.nguiScaleScale = SceneKit.Hidden(ui, "ScaleScale");
            cvc.nguiViewEventManager = SceneKit.Add<NGUIViewEventManager>(SceneKit.Child(ui, "ViewEventManager"));
            cvc.viewPopList = SceneKit.Add<UIPopupList>(SceneKit.Child(ui, "ViewPopList"));
            cvc.storeyList = SceneKit.Add<UIPopupList>(SceneKit.Child(ui, "StoreyList"));
            cvc.storeyList.items.Add("显示全部");
            EventDelegate.Add(cvc.storeyList.onChange, new EventDelegate(cvc, "OnStoreyChange"));
            cvc.nguiStoreyList = cvc.storeyList;
            cvc.cameraSpace = SceneKit.Child(ui, "CameraSpace");
            cvc.ObjectSnap = SceneKit.Child(ui, "ObjectSnap");
            cvc.nguiNavigation = SceneKit.Child(ui, "Navigation");
            cvc.nguiBottomPanel = SceneKit.Child(ui, "BottomPanel");
            GameObject keys = SceneKit.Child(ui, "Keys");
            cvc.button_A = SceneKit.Button(keys, "A", cvc, "OnKeyA");
            cvc.button_D = SceneKit.Button(keys, "D", cvc, "OnKeyD");
            cvc.button_W = SceneKit.Button(keys, "W", cvc, "OnKeyW");
            cvc.button_S = SceneKit.Button(keys, "S", cvc, "OnKeyS");
            cvc.button_Q = SceneKit.Button(keys, "Q", cvc, "OnKeyQ");
            cvc.button_E = SceneKit.Button(keys, "E", cvc, "OnKeyE");

            cvc.nguiLeftPanelController = View3dCatalogue.LeftPanel(ui, uiCamera);
            View3dSelect.Build(ui, v3d, cvc, comm, View3dCatalogue.RightMenu(comm));

            View3dRender.Build(cvc, v3d, ui, toolbar, uiCamera.camera);

            // The mini-map: a click on its picture teleports the walker.
            cvc.nguiSmallMapFrame = SceneKit.Child(ui, "SmallMap");
            SceneKit.Add<BoxCollider>(cvc.nguiSmallMapFrame);
            SceneKit.Add<NGUISmallMapEventter>(cvc.nguiSmallMapFrame).camera = smallCam;
            SceneKit.Add<UITexture>(SceneKit.Child(cvc.nguiSmallMapFrame, "Map")).SetDimensions(200, 200);

            // Exterior walls facing the camera are hidden.
            GameObject show = SceneKit.Root("ShowController");
            cvc.showController = SceneKit.Add<ShowController>(show);

            GameObject[] touch = Touch3D.Build(ui, uiCamera.camera, first, rig, rigCam.camera);

            SceneKit.Activate(comm, manager, undo, sphere, first, terrainGo, small, renderCamGo, ui, player, show);
            SceneKit.Activate(touch);
        }

        /// SHOW_LIMIT_AREA sits on the view camera's controller, not on "Manager": CommScript's second
        /// receiver hands it the keys of every command (it acts on those with "show"). The limited area
        /// is the camera's children "_limitArea" (its frame) and "LimitPoints" (its corner points, which
        /// touch drags, with their "_EdgeCollider").
        static void LimitArea(CommScript cs, CameraViewController cvc)
        {
            cs.sendManager.receives = new ReceiverItem[] { cs.sendManager.receives[0], new ReceiverItem { receiver = cvc.gameObject, action = "SHOW_LIMIT_AREA" } };
            GameObject frame = SceneKit.Child(cvc.gameObject, "_limitArea");
            cvc.limitPoints = SceneKit.Child(cvc.gameObject, "LimitPoints");
            GameObject edges = SceneKit.Child(cvc.limitPoints, "_EdgeCollider");
            for (int i = 0; i < 4; i++)
            {
                SceneKit.Child(frame, "Edge" + i);
                SceneKit.Child(edges, "Edge" + i);
                SceneKit.Add<TouchScript.Gestures.Simple.SimplePanGesture>(SceneKit.Child(cvc.limitPoints, "Point" + i));
            }
        }

        internal static SignalSends Send(GameObject receiver, string action)
        {
            SignalSends s = new SignalSends();
            s.receives = new ReceiverItem[] { new ReceiverItem { receiver = receiver, action = action } };
            return s;
        }
    }
}
