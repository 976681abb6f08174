// J25, J26, J34-J40: into the 3D view and back. Each test opens the two-room plan of PlanFile in the
// plan editor, enters 3D with its 3D button (CameraDesignController.OnEnterRoom) and acts on the built house.
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

public class View3dJobTests
{
    [Fact]
    public void J25_J34_EnteringThreeDBuildsTheHouseAndLoadsTheDoorAndWindowIntoTheirHoles()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);

            Assert.Equal("3dView", Application.loadedLevelName);
            Assert.Equal(new[] { 12f, 9f }, cvc.model3ds.ConvertAll(m => m.floorAreas[0]).ToArray());
            foreach (Model3D m in cvc.model3ds)
            {
                Assert.Equal(4, m.innerWallObjs.Count);
                Assert.Equal(4, m.outerWallObjs.Count);
                Assert.Single(m.holes);
                // The wall with the opening is a notched (door) or ringed (window) face of 8 corners.
                Assert.Single(m.innerWallObjs, w => w.GetComponent<MeshFilter>().sharedMesh.vertices.Length == 8);
            }
            Bounds door = Loaded("door_1").GetChild(0).renderer.bounds;
            Near(new Vector3(2, 0, 0), cvc.model3ds[0].holes[0].worldCenter);
            Near(new Vector3(2, 1.05f, 0), door.center);
            Bounds window = Loaded("window_1").GetChild(0).renderer.bounds;
            Near(new Vector3(5.5f, 0.9f, 3), cvc.model3ds[1].holes[0].worldCenter);
            Assert.Equal(0.9f, window.min.y, 4);
            Assert.Equal(new[] { "unityExternal(Complete_Initialization)", "unityExternal(CompleteHomeCreate)" }, run.HostCalls.ToArray());
            // The ground lies under the house, planted with trees.
            Assert.NotEmpty(cvc.terrain.terrainData.treeInstances);
            Vector3 ground = cvc.terrain.transform.position, size = cvc.terrain.terrainData.size;
            Assert.InRange(cvc.allRenderBounds.center.x, ground.x, ground.x + size.x);
            Assert.InRange(cvc.allRenderBounds.center.z, ground.z, ground.z + size.z);
            // Room 1's floor material (floor_1) replaces the default one; room 2 names none.
            Assert.Equal(new[] { "floor_1(Clone)", "FloorMaterial" }, cvc.model3ds.ConvertAll(m => m.faceObjSubs[0].renderer.sharedMaterial.name).ToArray());
        }
    }

    [Fact]
    public void J25_APlanWithoutARoomShowsTheNoRoomMessageAndStays()
    {
        using (JobRun run = new JobRun())
        {
            run.ToPlan();

            JobRun.Press("OnEnterRoom");
            Assert.True(run.Until(() => JobRun.Shows("NoRoom")));
            run.Frames(5);
            Assert.Equal("HomeDesign", Application.loadedLevelName);
            // The editor runs on: its time, stopped while the plan was packed, goes again.
            Assert.Equal(1f, Time.timeScale);
            // The message's close button closes it.
            Object.FindObjectOfType<NGUICommUIController>().OnCloseWindow();
            Assert.False(JobRun.Shows("NoRoom"));
        }
    }

    [Fact]
    public void J34_AMissingDoorBundleIsReportedAndTheHouseStillCompletes()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.Open(run, 1, "door_missing");
            JobRun.Press("OnEnterRoom");

            Assert.True(run.Until(() => run.HostCalls.Contains("unityExternal(CompleteHomeCreate)")));
            Assert.Contains(run.HostCalls, c => c.StartsWith("unityExternal(LoadObject_Fail_URLError=") && c.Contains("door_missing"));
            Assert.Null(Loaded("door_missing"));
            Assert.NotNull(Loaded("window_1"));
            Assert.False(Database.state.busy);
        }
    }

    [Fact]
    public void J35_EachViewModeHasItsCameraPanelsAndCulling()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Camera cam = cvc.camera;
            int scene = Mask(LayerName.Default, LayerName.Goods, LayerName.Default2, LayerName.UI, LayerName.ModelCollider, LayerName.Wallpaper, LayerName.Floor);
            run.Frames(2);
            Assert.Equal(ViewModeName.BirdView, Database.state.curViewMode);
            Assert.Equal(scene, cam.cullingMask);
            // ShowController hides the exterior walls that face the camera, and only those.
            Vector3 look = cam.transform.forward;
            foreach (KeyValuePair<GameObject, Vector3> w in cvc.model3ds[0].outWallNormals)
                Assert.Equal(Vector3.Dot(w.Value, look) >= 0, w.Key.activeSelf);

            Click("Toolbar/ViewMode");
            Click("ViewModes/TopView");
            Assert.Equal(ViewModeName.TopView, Database.state.curViewMode);
            Assert.True(cam.orthographic);
            Near(new Vector3(cvc.allRenderBounds.center.x, 50, cvc.allRenderBounds.center.z), cam.transform.position);
            Near(new Vector3(90, 0, 0), cam.transform.rotation.eulerAngles);

            Click("ViewModes/RoomView");
            Assert.Equal(ViewModeName.NormalView, Database.state.curViewMode);
            Assert.False(cam.orthographic);
            Assert.Equal(scene, cam.cullingMask);

            // RealityView keeps every exterior wall and sees the ceilings.
            Click("ViewModes/RealityView");
            run.Frames(2);
            Assert.Equal(scene | Mask(LayerName.Ceiling), cam.cullingMask);
            Assert.All(cvc.model3ds[0].outWallNormals.Keys, w => Assert.True(w.activeSelf));

            // TripView hands the view to the first-person rig and hides the catalogue.
            Click("ViewModes/TripView");
            Assert.False(cam.enabled);
            Assert.True(cvc.firstPersonController.activeInHierarchy);
            Assert.False(cvc.nguiLeftPanelController.gameObject.activeSelf);
            Assert.True(cvc.nguiSmallMapFrame.activeSelf);

            Click("ViewModes/BirdView");
            Assert.Equal(ViewModeName.BirdView, Database.state.curViewMode);
            Assert.True(cam.enabled);
            Assert.False(cvc.firstPersonController.activeSelf);
        }
    }

    [Fact]
    public void J36_MouseWheelAndKeysMoveTheCameraOfEachMode()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform cam = cvc.transform;
            run.Frames(200);

            // BirdView: a right drag orbits about the centre at the same distance, looking at it.
            Vector3 before = cam.position;
            Input.SetMouseButton(1, true);
            for (int i = 0; i < 10; i++)
            {
                Input.mousePosition += new Vector3(20, 0, 0);
                run.Frames(1);
            }
            Input.SetMouseButton(1, false);
            run.Frames(100);
            Assert.True(Vector3.Distance(before, cam.position) > 1f);
            Assert.Equal(cvc.hoverDistance, Vector3.Distance(cam.position, cvc.hoverCenter), 3);
            Near((cvc.hoverCenter - cam.position).normalized, cam.forward);
            // The wheel zooms in by a step and its logarithm.
            float d = cvc.hoverDistance;
            Input.SetAxis("Mouse ScrollWheel", 1);
            run.Frames(300);
            Assert.Equal(Mathf.Max(0.5f, Mathf.Min(d - 1 - Mathf.Log(d - 1), 20)), cvc.distanceTo, 4);
            Assert.True(Vector3.Distance(cam.position, cvc.hoverCenter) < d - 1);
            // The on-screen W key does what the key does: one step closer.
            Click("Keys/W");
            Assert.Equal(cvc.hoverDistance - 1, cvc.distanceTo, 4);

            // NormalView: W walks the body backwards along its forward, on the ground plane.
            cvc.CameraSwitch(ViewModeName.NormalView);
            Vector3 body = cam.parent.position;
            Input.SetKey(KeyCode.W, true);
            run.Frames(1);
            Input.SetKey(KeyCode.W, false);
            run.Frames(400);
            Near(body - cam.parent.forward * 0.5f, cam.parent.position);
            // A right drag to the right turns the body left, 20 degrees a unit of Mouse X.
            Input.SetMouseButton(1, true);
            Input.mousePosition += new Vector3(10, 0, 0);
            run.Frames(1);
            Input.SetMouseButton(1, false);
            run.Frames(400);
            Assert.Equal(340, cam.parent.rotation.eulerAngles.y, 1);

            // TopView: the wheel sets the orthographic size, at most 20; the right arrow moves the
            // camera one unit towards -x.
            cvc.CameraSwitch(ViewModeName.TopView);
            float x = cam.position.x;
            Input.SetAxis("Mouse ScrollWheel", -3);
            Input.SetKey(KeyCode.RightArrow, true);
            run.Frames(1);
            Input.SetKey(KeyCode.RightArrow, false);
            run.Frames(600);
            Assert.Equal(20, cvc.camera.orthographicSize, 1);
            Assert.Equal(x - 1, cam.position.x, 2);
        }
    }

    [Fact]
    public void J26_BackToThePlanKeepsTheRoomsAndTheFurniture()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            Near(new Vector3(1, 0, 1), Loaded("light_1").position);
            Catalogue.Place(run, 1, "客厅家具", "沙发", "布艺三人沙发", new Vector3(3f, 0f, 1.5f), () => Catalogue.Loaded("2001").Count == 1 && !Database.state.busy);

            Click("Toolbar/HomeType");
            Assert.True(run.Until(() => Application.loadedLevelName == "HomeDesign"));
            run.Frames(2);
            CameraDesignController cdc = Object.FindObjectOfType<CameraDesignController>();
            Assert.Equal(2, cdc.polygons.Count);
            Assert.Equal(new[] { HoleType.Door, HoleType.Window }, cdc.polygons.ConvertAll(p => p.holes[0].type).ToArray());
            Assert.Contains("light_1.unity3d.ec", Database.pd.modelAndMatsLoadParam);
            // The catalogue sofa goes with it; the door and window are the plan's holes, not furniture.
            Assert.Contains("sofa_2001.unity3d.ec", Database.pd.modelAndMatsLoadParam);
            Assert.DoesNotContain("door_1", Database.pd.modelAndMatsLoadParam);

            // Back in 3D, the lamp stands where it stood.
            JobRun.Press("OnEnterRoom");
            Assert.True(run.Until(() => run.HostCalls.FindAll(c => c == "unityExternal(CompleteHomeCreate)").Count == 2));
            Near(new Vector3(1, 0, 1), Loaded("light_1").position);
            Near(new Vector3(3, 0, 1.5f), Catalogue.Loaded("2001").Single().position);
        }
    }

    [Fact]
    public void J37_WalkThroughWithMiniMapTeleportAndAutoCruise()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform walker = cvc.firstPersonController.transform;
            // The pointer rests beside the mini-map (the bird's view ignores it) before the walk.
            Vector3 map = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Input.mousePosition = map - new Vector3(10, 30, 0);
            run.Frames(1);
            Click("Toolbar/ViewMode");
            Click("ViewModes/TripView");
            // The walk starts in the middle of the largest room.
            Near(new Vector3(2, 1, 1.5f), walker.position);
            // The mouse turns the body about up and tilts the camera.
            Input.mousePosition = map - new Vector3(0, 20, 0);
            run.Frames(1);
            Near(new Vector3(0, 15, 0), walker.rotation.eulerAngles);
            Near(new Vector3(-15 + 360, 0, 0), walker.GetChild(0).localRotation.eulerAngles);

            // A click a tenth below the mini-map's middle puts the walker on the floor under that point.
            Vector3 under = cvc.smallCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.4f, 0));
            Click("SmallMap");
            Near(new Vector3(under.x, 1, under.z), walker.position);
            Near(new Vector3(2, 1, 0.5f), walker.position);

            // The wheel widens the view; left alone for 5 s, the walker cruises ahead by itself.
            Input.SetAxis("Mouse ScrollWheel", 10);
            run.Frames(1);
            Assert.Equal(70, walker.GetComponentInChildren<Camera>().fieldOfView);
            Vector3 stood = walker.position;
            Vector3 ahead = walker.forward;
            run.Frames(140);
            Assert.Equal(stood, walker.position);
            run.Frames(120);
            Assert.True(Vector3.Dot(walker.position - stood, ahead) > 0.5f);
            Assert.Equal(1f, walker.position.y, 3);

            // Esc goes back to the bird's view.
            Input.SetKey(KeyCode.Escape, true);
            run.Frames(1);
            Input.SetKey(KeyCode.Escape, false);
            run.Frames(1);
            Assert.Equal(ViewModeName.BirdView, Database.state.curViewMode);
            Assert.False(cvc.firstPersonController.activeSelf);
        }
    }

    [Fact]
    public void J38_ThirdPersonAvatarWalksWithTheKeys()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Click("Toolbar/ViewMode");
            Click("ViewModes/ThirdView");
            GameObject role = Database.playerRole;
            Assert.NotNull(role);
            Assert.Same(role, cvc.thirdPersonController);
            Assert.True(cvc.rigCamera.activeInHierarchy);
            Assert.False(cvc.camera.enabled);

            Vector3 start = role.transform.position;
            Input.SetKey(KeyCode.UpArrow, true);
            run.Frames(30);
            Input.SetKey(KeyCode.UpArrow, false);
            Vector3 ahead = Vector3.Scale(cvc.rigCamera.transform.forward, new Vector3(1, 0, 1)).normalized;
            Assert.True(Vector3.Dot(role.transform.position - start, ahead) > 1f);

            // Q returns to the bird's view and the avatar is gone.
            Input.SetKey(KeyCode.Q, true);
            run.Frames(1);
            Input.SetKey(KeyCode.Q, false);
            run.Frames(1);
            Assert.Equal(ViewModeName.BirdView, Database.state.curViewMode);
            Assert.True(role == null);
        }
    }

    [Fact]
    public void J39_ChoosingAStoreyShowsOnlyItsRoomsAndGoods()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run, 2);
            Assert.Equal(new[] { "显示全部", "显示第一层", "显示第二层" }, cvc.storeyList.items.ToArray());

            cvc.storeyList.value = "显示第二层";
            Assert.False(cvc.model3ds[0].root.activeSelf);
            Assert.True(cvc.model3ds[1].root.activeSelf);
            Assert.False(Loaded("door_1").gameObject.activeSelf);
            Assert.True(Loaded("window_1").gameObject.activeSelf);
            // The orbit centre goes to the middle of the second storey (its floor sits on the first's slab).
            Assert.InRange(cvc.hoverCenterTo.y, 2.8f + 1.4f, 2.9f + 1.4f);

            cvc.storeyList.value = "显示全部";
            Assert.True(cvc.model3ds[0].root.activeSelf);
            Assert.True(Loaded("door_1").gameObject.activeSelf);
        }
    }

    [Fact]
    public void J40_TheDoorOpensWhenLookedAtAndTheSwitchOpensAndClosesAll()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform leaf = Loaded("door_1").GetChild(0);
            // The walker stands in room 1 a metre from the door (on the 2D door tool's layer, Door) and
            // looks at it.
            Click("Toolbar/ViewMode");
            Click("ViewModes/TripView");
            cvc.firstPersonController.transform.position = new Vector3(2, 1, 1);
            cvc.firstPersonController.transform.rotation = Quaternion.Euler(0, 180, 0);
            run.Frames(2);
            Assert.True(leaf.animation.isPlaying);
            run.Frames(60);
            Near(new Vector3(0, 90, 0), leaf.localRotation.eulerAngles);
            // It closes by itself after animReturnWait (5 s) once the walker looks away.
            cvc.firstPersonController.transform.rotation = Quaternion.identity;
            run.Frames(250);
            Near(Vector3.zero, leaf.localRotation.eulerAngles);

            // The door/window switch opens every door and window at once, and again closes them.
            cvc.CameraSwitch(ViewModeName.BirdView);
            Click("Toolbar/DoorWindow");
            run.Frames(1);
            Near(new Vector3(0, 90, 0), leaf.localRotation.eulerAngles);
            Click("Toolbar/DoorWindow");
            run.Frames(1);
            Near(Vector3.zero, leaf.localRotation.eulerAngles);
        }
    }

    static void Click(string path)
    {
        UICamera.Notify(GameObject.Find("UI_View_Root/" + path), "OnClick", null);
    }

    static int Mask(params LayerName[] names)
    {
        return Player.Scenes.SceneKit.Mask(names);
    }

    /// The loaded model whose bundle is `name` (its container holds the model, the model its leaves).
    static Transform Loaded(string name)
    {
        foreach (ObjectData od in Object.FindObjectsOfType(typeof(ObjectData)))
        {
            if (od.lp.url.Contains("/" + name + ".")) return od.transform.GetChild(0);
        }
        return null;
    }
}
