// J76-J78: the touch build "T" (the launcher's AppType "T": scenes THomeDesign, T3dView), used with
// fingers as a touch screen gives them: TouchScript raises the gestures of the object under the
// fingers, and each finger is an active touch (a Windows touch screen makes the first finger the mouse
// as well, which TouchManagerScript takes off the count it publishes).
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using Xunit;

public class TouchJobTests
{
    readonly List<TouchPoint> fingers = new List<TouchPoint>();

    /// `count` fingers go down at p: the press gesture sees no finger counted yet, as on the screen.
    void Down(JobRun run, GameObject on, Vector2 p, int count = 1)
    {
        if (on.GetComponent<PressGesture>() != null) on.GetComponent<PressGesture>().RaisePressed(p);
        for (int i = 0; i <= count; i++) fingers.Add(TouchManager.Instance.BeginTouch(p));
        run.Frames(1);
    }

    void Up(JobRun run, GameObject on, Vector2 p)
    {
        if (on.GetComponent<ReleaseGesture>() != null) on.GetComponent<ReleaseGesture>().RaiseReleased(p);
        foreach (TouchPoint f in fingers) TouchManager.Instance.EndTouch(f);
        fingers.Clear();
        run.Frames(1);
    }

    /// One finger down at `from`, moved to `to` in steps, and up there.
    void Swipe(JobRun run, GameObject on, Vector2 from, Vector2 to)
    {
        SimplePanGesture pan = on.GetComponent<SimplePanGesture>();
        Down(run, on, from);
        pan.RaisePanStarted(from);
        for (int i = 1; i <= 4; i++)
        {
            pan.RaisePanned(Vector2.Lerp(from, to, i / 4f));
            run.Frames(1);
        }
        pan.RaisePanCompleted(to);
        Up(run, on, to);
    }

    void LongPress(JobRun run, GameObject on, Vector2 p)
    {
        Down(run, on, p);
        on.GetComponent<LongPressGesture>().RaiseLongPressed(p);
        Up(run, on, p);
    }

    static Vector2 OnPlan(CameraDesignController cdc, float x, float y)
    {
        return cdc.camera.WorldToScreenPoint(new Vector3(x, y, 0f));
    }

    [Fact]
    public void J76_FingersEditThePlanAndATapEnters3D()
    {
        using (JobRun run = new JobRun("T"))
        {
            CameraDesignController cdc = PlanFile.Open(run);
            Assert.Equal("THomeDesign", Application.loadedLevelName);
            Assert.Equal(DesginOps.DOPEmpty, CameraDesignController.currentOperate);
            GameObject full = GameObject.Find("FullLayer");

            // A swipe over empty ground pans the plan with it; a pinch zooms.
            Vector3 cam = cdc.transform.position;
            Swipe(run, full, OnPlan(cdc, -3f, -3f), OnPlan(cdc, -1f, -2f));
            Assert.Equal(cam.x - 2f, cdc.transform.position.x, 3);
            Assert.Equal(UndoOperateType.CameraTransform, SystemUndo.undoStack[SystemUndo.undoStack.Count - 1].type);
            Down(run, full, OnPlan(cdc, -3f, -3f), 2);
            full.GetComponent<SimpleScaleGesture>().RaiseScaled(OnPlan(cdc, -3f, -3f), 1.5f);
            Up(run, full, OnPlan(cdc, -3f, -3f));
            Assert.Equal(4.5f, cdc.camera.orthographicSize, 3);

            // A long press on a wall pops its radial menu; its door goes into the wall there.
            Polygon room = cdc.polygons[0];
            TouchPopManager menu = Object.FindObjectOfType<TouchPopManager>();
            LongPress(run, full, OnPlan(cdc, 0f, 1.5f));
            Assert.True(Database.showPop);
            Assert.Equal(new[] { "Door", "Window", "Delete", "Hint" }, System.Array.FindAll(menu.targets, t => t.activeSelf).Select(t => t.name).ToArray());
            int holes = room.holes.Count;
            UICamera.Notify(menu.targets[0], "OnClick", null);
            Assert.Equal(holes + 1, room.holes.Count);

            // Delete takes the wall out, leaving an open outline, whose walls offer a balcony.
            LongPress(run, full, OnPlan(cdc, 2f, 3f));
            UICamera.Notify(menu.targets[3], "OnClick", null);
            Assert.False(room.isLoop);
            LongPress(run, full, OnPlan(cdc, 0f, 1f));
            UICamera.Notify(menu.targets[2], "OnClick", null);
            Assert.True(room.isBalcony);
            Assert.False(Database.showPop);

            // The rectangle toggle draws a room from corner to corner, then lets go of the tool.
            D2TouchManager bar = Object.FindObjectOfType<D2TouchManager>();
            UICamera.Notify(bar.drawRectToggle.gameObject, "OnClick", null);
            Assert.Equal(DesginOps.DOPDrawBrush, CameraDesignController.currentOperate);
            Vector2 corner = OnPlan(cdc, -3f, -3f);
            Down(run, full, corner);
            Up(run, full, corner);
            Swipe(run, full, corner, OnPlan(cdc, -1f, -1f));
            Polygon drawn = cdc.polygons[cdc.polygons.Count - 1];
            Assert.True(drawn.isLoop);
            Assert.Equal(4f, Mathf.Abs(drawn.area), 3);
            Assert.False(bar.drawRectToggle.value);
            Assert.Equal(DesginOps.DOPEmpty, CameraDesignController.currentOperate);

            // The grid and ruler toggles show and hide the grid and the measures.
            bool measures = Database.showMeasure;
            UICamera.Notify(bar.gridToggle.gameObject, "OnClick", null);
            UICamera.Notify(bar.ruleToggle.gameObject, "OnClick", null);
            Assert.False(cdc.showGrid);
            Assert.NotEqual(measures, Database.showMeasure);

            // A tap on the 2D/3D switch enters the 3D view.
            GameObject d2 = Object.FindObjectOfType<D2D3Switcher>().d2;
            d2.GetComponent<TapGesture>().RaiseTapped(d2.transform.position);
            Assert.True(run.Until(() => Application.loadedLevelName == "T3dView", 4000));
        }
    }

    [Fact]
    public void J78_TheBallAndATapWalkAndAPanLooksAround()
    {
        using (JobRun run = new JobRun("T"))
        {
            CameraViewController cvc = PlanFile.To3D(run);
            UICamera.Notify(GameObject.Find("ViewIcons/TripView"), "OnClick", null);
            run.Frames(2);
            Assert.Equal(ViewModeName.TripView, Database.state.curViewMode);
            GameObject walker = GameObject.Find("FirstPersonController");
            GameObject full = GameObject.Find("CapsulePlayer/FullLayer");

            // The ball pushed up walks forward while it eases back.
            GameObject ball = GameObject.Find("NavigationBall");
            Vector2 rest = ball.GetComponent<UISprite>().anchorCamera.WorldToScreenPoint(ball.transform.position);
            Vector3 start = walker.transform.position;
            Swipe(run, ball, rest, rest + new Vector2(0f, 60f));
            run.Frames(20);
            Vector3 walked = walker.transform.position - start;
            Assert.True(Vector3.Dot(walked, walker.transform.forward) > 0.1f);

            // A pan turns the walker and tilts its camera.
            float yaw = walker.transform.rotation.eulerAngles.y;
            Swipe(run, full, new Vector2(900f, 500f), new Vector2(1000f, 560f));
            run.Frames(10);
            Assert.NotEqual(yaw, walker.transform.rotation.eulerAngles.y, 1);

            // A tap on the floor walks there.
            Camera eye = walker.transform.FindChild("FirstCamera").camera;
            RaycastHit floor;
            Vector2 tap = new Vector2(Screen.width / 2f, Screen.height / 4f);
            Assert.True(Physics.Raycast(eye.ScreenPointToRay(tap), out floor, 100f, eye.cullingMask));
            Vector3 before = walker.transform.position;
            full.GetComponent<TapGesture>().RaiseTapped(tap);
            run.Frames(30);
            Assert.True((walker.transform.position - floor.point).magnitude < (before - floor.point).magnitude);

            // A finger drags a render's panorama round.
            NGUICommUIController comm = Object.FindObjectOfType<NGUICommUIController>();
            RenderJobTests.AddRendering(run, "", "StaticFramePanorama", 2);
            // (the top menu with its button is hidden in the walk: its handler)
            comm.OnTouchRender();
            Transform rows = comm.ngui_render.transform.Find("View/List");
            Assert.True(run.Until(() => rows.childCount == 3));
            run.Frames(1);
            UICamera.Notify(rows.GetChild(2).gameObject, "OnClick", null);
            UICamera.Notify(comm.ngui_render.transform.Find("View/Pano").gameObject, "OnClick", null);
            Transform panos = comm.ngui_render.transform.Find("View/Container_Pano/List");
            Assert.True(run.Until(() => panos.childCount > 0 && panos.GetChild(0).GetComponent<NGUIStaticObjectImageController>().ida.isEnable));
            UICamera.Notify(panos.GetChild(0).gameObject, "OnClick", null);
            Assert.True(comm.viewRenderPivot.activeSelf);
            float turn = comm.viewRenderPivot.transform.rotation.eulerAngles.y;
            Input.mousePosition = new Vector3(900f, 500f, 0f);
            Input.SetMouseButton(0, true);
            run.Frames(1);
            Input.mousePosition = new Vector3(960f, 540f, 0f);
            run.Frames(10);
            Input.SetMouseButton(0, false);
            Assert.NotEqual(turn, comm.viewRenderPivot.transform.rotation.eulerAngles.y, 1);
            Assert.NotEqual(0f, comm.panoCamera.transform.localEulerAngles.x, 1);
        }
    }

    [Fact]
    public void J77_FingersSwingTheViewHandleTheObjectsAndTheIconArcSwitchesTheView()
    {
        using (JobRun run = new JobRun("T"))
        {
            CameraViewController cvc = PlanFile.To3D(run);
            run.Frames(30);
            GameObject full = GameObject.Find("CapsulePlayer/FullLayer");
            Assert.Equal(ViewModeName.BirdView, Database.state.curViewMode);

            // In the bird view a swipe swings the camera round the house and a pinch draws it nearer.
            Vector3 from = cvc.transform.position;
            Swipe(run, full, new Vector2(900f, 500f), new Vector2(1100f, 500f));
            run.Frames(30);
            Assert.True((cvc.transform.position - from).magnitude > 1f);
            float distance = cvc.hoverDistance;
            Down(run, full, new Vector2(900f, 500f), 2);
            full.GetComponent<SimpleScaleGesture>().RaiseScaled(new Vector2(900f, 500f), 1.2f);
            Up(run, full, new Vector2(900f, 500f));
            run.Frames(30);
            Assert.True(cvc.hoverDistance < distance);

            // A long press on the door selects it and pops its menu; cancel lets it go.
            Transform door = Object.FindObjectsOfType(typeof(ObjectData)).Cast<ObjectData>().Single(o => o.lp.url.Contains("/door_1.")).transform.GetChild(0);
            Vector2 at = cvc.camera.WorldToScreenPoint(door.renderer.bounds.center);
            D3TouchPopManager menu = Object.FindObjectOfType<D3TouchPopManager>();
            LongPress(run, full, at);
            Assert.Equal(new[] { door.name }, Database.selectedObjects.Select(o => o.model.name).ToArray());
            Assert.True(Database.showPop);
            Assert.Equal(new[] { "Delete", "Center", "Cancel" }, menu.targets.Where(t => t.activeSelf).Select(t => t.name).ToArray());
            UICamera.Notify(menu.targets[5], "OnClick", null);
            Assert.Empty(Database.selectedObjects);
            Assert.False(Database.showPop);

            // Selected again, a twist turns it and delete takes it away.
            LongPress(run, full, at);
            float turn = door.localRotation.eulerAngles.y;
            Down(run, full, at, 2);
            full.GetComponent<SimpleRotateGesture>().RaiseRotated(at, 30f);
            Up(run, full, at);
            Assert.Equal(Mathf.Repeat(turn - 30f, 360f), door.localRotation.eulerAngles.y, 2);
            UICamera.Notify(menu.targets[0], "OnClick", null);
            run.Frames(2);
            Assert.True(door == null);

            // A sofa's menu has all six; its right turn adds 15 degrees and its copy makes a second sofa.
            Catalogue.Place(run, 1, "客厅家具", "沙发", "布艺三人沙发", new Vector3(3f, 0f, 1.5f), Catalogue.Heard(run, "LoadObject_Success_Single="));
            Transform sofa = Catalogue.Loaded("2001")[0];
            LongPress(run, full, cvc.camera.WorldToScreenPoint(sofa.renderer.bounds.center));
            Assert.All(menu.targets, t => Assert.True(t.activeSelf));
            float angle = sofa.GetComponent<ModelData>().curRotationAngle;
            UICamera.Notify(menu.targets[4], "OnClick", null);
            UICamera.Notify(menu.targets[1], "OnClick", null);
            run.Frames(2);
            Assert.Equal(angle + 15f, sofa.GetComponent<ModelData>().curRotationAngle, 3);
            Assert.Equal(2, Catalogue.Loaded("2001").Count);

            // The icon arc switches to the top view.
            UICamera.Notify(GameObject.Find("ViewIcons/TopView"), "OnClick", null);
            run.Frames(2);
            Assert.Equal(ViewModeName.TopView, Database.state.curViewMode);

            // Once the deletion is done, a flick on the switch's 3D side goes back to the plan.
            GameObject d3 = Object.FindObjectOfType<D2D3Switcher>().d3;
            Assert.True(run.Until(() => !Database.state.busy));
            d3.GetComponent<FlickGesture>().RaiseFlicked(d3.transform.position);
            Assert.True(run.Until(() => Application.loadedLevelName == "THomeDesign"));
        }
    }
}

