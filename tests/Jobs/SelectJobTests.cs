// J47-J51, J55: selecting, moving, turning, copying and deleting the loaded objects of the 3D view, and
// undoing it. Each test opens the two-room plan of PlanFile, enters 3D, places products through the
// catalogue and works them with the mouse and keys over the view camera as a user does.
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

public class SelectJobTests
{
    static Transform Sofa(JobRun run)
    {
        Catalogue.Place(run, 1, "客厅家具", "沙发", "布艺三人沙发", new Vector3(3f, 0f, 1.5f), Catalogue.Heard(run, "LoadObject_Success_Single="));
        return Catalogue.Loaded("2001")[0];
    }

    static Camera View
    {
        get { return GameObject.Find("CameraView").GetComponent<Camera>(); }
    }

    /// Presses and releases of `button` over a point of the house (two make a double click), then the
    /// pause that keeps the next click from making one (the filter times clicks by the real time).
    static void Click(JobRun run, Vector3 world, int button = 0, bool shift = false, int clicks = 1)
    {
        Input.mousePosition = View.WorldToScreenPoint(world);
        Input.SetKey(KeyCode.LeftShift, shift);
        for (int i = 0; i < clicks; i++)
        {
            Input.SetMouseButton(button, true);
            run.Frames(1);
            Input.SetMouseButton(button, false);
            run.Frames(2);
        }
        Input.SetKey(KeyCode.LeftShift, false);
        run.Frames(1);
        System.Threading.Thread.Sleep((int)(InputFilter.doubleClickTime * 1000) + 50);
    }

    /// A left drag over the house from one point to another, in steps, as the view camera shows them.
    static void Drag(JobRun run, Vector3 from, Vector3 to)
    {
        Input.mousePosition = View.WorldToScreenPoint(from);
        Input.SetMouseButton(0, true);
        run.Frames(1);
        for (int i = 1; i <= 5; i++)
        {
            Input.mousePosition = View.WorldToScreenPoint(Vector3.Lerp(from, to, i / 5f));
            run.Frames(1);
        }
        Input.SetMouseButton(0, false);
        run.Frames(2);
    }

    static void Key(JobRun run, KeyCode key, int frames = 1)
    {
        Input.SetKey(key, true);
        run.Frames(frames);
        Input.SetKey(key, false);
        run.Frames(1);
    }

    /// The plan's door (door_1), null when there is none.
    static Transform PlanDoor()
    {
        ObjectData od = Object.FindObjectsOfType(typeof(ObjectData)).Cast<ObjectData>().SingleOrDefault(o => o.lp.url.Contains("/door_1."));
        return od == null ? null : od.transform.GetChild(0);
    }

    static string[] Selected()
    {
        return Database.selectedObjects.Select(s => s.model.name).ToArray();
    }

    static string Last(JobRun run, string start)
    {
        return run.HostCalls.LastOrDefault(c => c.StartsWith("unityExternal(" + start));
    }

    [Fact]
    public void J47_ClickShiftClickDoubleClickIntoThePartsAndOutAgain()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform sofa = Sofa(run);
            Vector3 seat = sofa.renderer.bounds.center;

            Click(run, seat);
            Assert.Equal(new[] { sofa.name }, Selected());
            string sofaInfo = "object=(camera=" + CameraName.MainCamera + ";mid=2001;url=" + run.Server.BaseUrl + "upload/unity3d/Catalogue/sofa_2001.unity3d.ec@;model=" + sofa.name + ";subname=" + sofa.name + ")";
            Assert.Equal("unityExternal(Selected=" + sofaInfo + ")", Last(run, "Selected="));
            // Shift adds the door of the plan and takes it off again; a click alone selects it alone.
            Transform door = PlanDoor();
            Click(run, door.renderer.bounds.center, 0, true);
            Assert.Equal(new[] { sofa.name, door.name }, Selected());
            Assert.True(Last(run, "Selected=").StartsWith("unityExternal(Selected=" + sofaInfo + ";object=(camera="), Last(run, "Selected="));
            Click(run, door.renderer.bounds.center, 0, true);
            Assert.Equal(new[] { sofa.name }, Selected());
            Click(run, door.renderer.bounds.center);
            Assert.Equal(new[] { door.name }, Selected());

            // A double click opens the sofa alone; a click there picks a part, Esc goes back.
            Click(run, seat, 0, false, 2);
            Assert.Equal(ViewModeName.AloneView, Database.state.curViewMode);
            Assert.Equal(CameraName.AloneCamera, Database.state.cameraName);
            run.Frames(200);
            Click(run, seat);
            Assert.Equal(new[] { "坐垫" }, Database.selectedObjects[0].subNameList.ToArray());
            Assert.EndsWith(";subname=坐垫))", Last(run, "Selected="));
            Key(run, KeyCode.Escape);
            Assert.Equal(ViewModeName.BirdView, Database.state.curViewMode);
            Assert.Equal(new[] { sofa.name }, Selected());
            // A right click on the floor deselects, and the host hears the empty selection.
            run.Frames(200);
            Click(run, new Vector3(1f, 0f, 2.5f), 1);
            Assert.Empty(Database.selectedObjects);
            Assert.Equal("unityExternal(Selected=)", run.HostCalls.Last());
        }
    }

    [Fact]
    public void J48_DragAndNudgeAnObjectAndSlideAWindowAlongItsWall()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform sofa = Sofa(run);
            Click(run, sofa.renderer.bounds.center);
            // Dragged on its floor plane: the grab point follows the mouse. With the snap toggle on, a
            // sofa dragged into the east wall (its far side 0.22 past it) is pushed back to touch it.
            Catalogue.Click(GameObject.Find("UI_View_Root/ObjectSnap/Snap"));
            Drag(run, new Vector3(3f, 0f, 1.5f), new Vector3(3.05f, 0f, 1.5f));
            run.Frames(2);
            Assert.Equal(cvc.model3ds[0].root.transform.Find("True_wall_inner_1,2").renderer.bounds.min.x, sofa.renderer.bounds.max.x, 2);
            Assert.Null(sofa.GetComponent<Rigidbody>());
            Drag(run, sofa.position, new Vector3(2f, 0f, 1f));
            Near(new Vector3(2f, 0f, 1f), sofa.position);
            // The up arrow nudges it along its own z, 0.005 a frame.
            Key(run, KeyCode.UpArrow, 10);
            Near(new Vector3(2f, 0f, 1.05f), sofa.position);
            // The plan's door, on a wall the plan reverses to walk it, slides along it with its hole too.
            Transform door = PlanDoor();
            Vector3 d = door.position;
            Drag(run, d + Vector3.up * 0.6f, d + new Vector3(0.5f, 0.6f, 0f));
            Assert.Equal(2.5f, door.position.x, 2);
            Assert.Equal(2.5f, cvc.model3ds[0].holes[0].worldCenter.x, 2);

            // A window put in a wall slides along it only, and its hole moves with it.
            Catalogue.Place(run, 3, "窗", "平开窗", "单开窗", new Vector3(6.5f, 1.5f, 2.9f), () => Catalogue.Loaded("4003").Count == 1);
            Transform window = Catalogue.Loaded("4003")[0];
            HoleData hole = cvc.model3ds[1].holes[1];
            Vector3 at = window.position;
            Click(run, at + Vector3.up * 0.6f);
            Assert.Equal(new[] { window.name }, Selected());
            Drag(run, at + Vector3.up * 0.6f, at + new Vector3(-0.4f, 0.8f, 0f));
            Near(at + new Vector3(-0.4f, 0f, 0f), window.position);
            Near(window.position, hole.worldCenter);
            // Past the wall's end it is refused and snaps back, its hole where it was.
            Drag(run, window.position + Vector3.up * 0.6f, at + new Vector3(0.4f, 0.6f, 0f));
            Near(at + new Vector3(-0.4f, 0f, 0f), window.position);
            Near(window.position, hole.worldCenter);
        }
    }

    [Fact]
    public void J50_VCopiesTheSelectionBesideIt()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            Transform sofa = Sofa(run);
            sofa.rotation = Quaternion.Euler(0f, 90f, 0f);
            Click(run, sofa.renderer.bounds.center);
            Key(run, KeyCode.V);
            Assert.True(run.Until(() => Catalogue.Loaded("2001").Count == 2, 200));
            Transform copy = Catalogue.Loaded("2001")[1];
            Near(sofa.position + new Vector3(0.2f, 0f, 0.2f), copy.position);
            Near(sofa.rotation.eulerAngles, copy.rotation.eulerAngles);
            Assert.True(run.Until(Catalogue.Heard(run, "LoadObjects_Success_Copy"), 200), string.Join(", ", run.HostCalls.ToArray()));
        }
    }

    [Fact]
    public void J51_DeleteTheSelectionAndItsDoorsHoleThenEverythingWithCtrl()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform sofa = Sofa(run);
            Catalogue.Place(run, 3, "门", "平开门", "实木平开门", new Vector3(1f, 1f, 2.9f), () => Catalogue.Loaded("4001").Count == 1);
            Transform door = Catalogue.Loaded("4001")[0];
            Model3D room = cvc.model3ds[0];
            MeshFilter wall = room.root.GetComponentsInChildren<MeshFilter>().Single(w => w.name.EndsWith("wall_inner_0,1"));
            Assert.Equal(2, room.holes.Count);

            Click(run, sofa.renderer.bounds.center);
            Click(run, door.renderer.bounds.center, 0, true);
            Key(run, KeyCode.Delete);
            Assert.True(run.Until(() => !Database.state.busy, 200));
            Assert.Empty(Catalogue.Loaded("2001"));
            Assert.Empty(Catalogue.Loaded("4001"));
            Assert.Empty(Database.selectedObjects);
            // The door's hole is closed again: its wall is a plain face of 4 corners.
            Assert.Single(room.holes);
            Assert.Equal(4, room.root.GetComponentsInChildren<MeshFilter>().Single(w => w.name.EndsWith("wall_inner_0,1")).sharedMesh.vertices.Length);

            // Ctrl+Delete takes every piece of furniture, the plan's lamp too; its doors and windows stand.
            Input.SetKey(KeyCode.LeftControl, true);
            Key(run, KeyCode.Delete);
            Input.SetKey(KeyCode.LeftControl, false);
            Assert.True(run.Until(() => !Database.state.busy, 200));
            Assert.Equal(new[] { "Door1", "Window2" }, Object.FindObjectsOfType(typeof(ObjectData)).Cast<ObjectData>().Select(o => o.lp.mid).OrderBy(m => m).ToArray());
        }
    }

    /// Drags an NGUI slider handle sideways by `dx` (the panel's units) and lets it go.
    static void Slide(GameObject handle, float dx)
    {
        UICamera.Notify(handle, "OnDragStart", null);
        UICamera.Notify(handle, "OnDrag", new Vector2(dx, 0f));
        UICamera.Notify(handle, "OnDragEnd", null);
    }

    [Fact]
    public void J49_TheSlidersTurnAndScaleTheSelectionAndTheRotationButtonShowsItsAngle()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform sofa = Sofa(run);
            Click(run, sofa.renderer.bounds.center);
            Transform panel = GameObject.Find("UI_View_Root").transform.Find("RotationScale");
            Catalogue.Click(GameObject.Find("UI_View_Root/Toolbar/Rotation"));
            Assert.True(panel.gameObject.activeSelf);

            // Half the track to the right snaps to the 90 degree stop.
            Slide(panel.Find("Rotation").gameObject, 95f);
            Assert.Equal(90f, sofa.GetComponent<ModelData>().curRotationAngle, 3);
            Near(new Vector3(0f, 90f, 0f), sofa.rotation.eulerAngles);
            // Closed and opened again, the panel's tk2d handle shows the angle.
            Catalogue.Click(GameObject.Find("UI_View_Root/Toolbar/Rotation"));
            Catalogue.Click(GameObject.Find("UI_View_Root/Toolbar/Rotation"));
            Assert.Equal("90.00", panel.Find("Handle").GetComponent<RotationScaleController>().textMesh.text);
            // The pop menu's step turns it 15 degrees back.
            cvc.nguiViewEventManager.HandleRotation(-15f);
            Near(new Vector3(0f, 75f, 0f), sofa.rotation.eulerAngles);

            // The toolbar's Scale opens the scale panel; a quarter of the x track to the right scales x
            // from 1 to 1.25.
            Catalogue.Click(GameObject.Find("UI_View_Root/Toolbar/Scale"));
            Assert.True(cvc.nguiScaleScale.activeSelf);
            Slide(cvc.nguiScaleScale.transform.Find("ScaleX").gameObject, 376.6242f / 4f);
            Assert.Equal(new[] { 1.25f, 1f, 1f }, new[] { sofa.localScale.x, sofa.localScale.y, sofa.localScale.z }.Select(v => (float)System.Math.Round(v, 2)).ToArray());
        }
    }

    static void Undo(string button)
    {
        Catalogue.Click(GameObject.Find("UI_Comm_Root").transform.Find("Topmenu/" + button).gameObject);
    }

    [Fact]
    public void J55_UndoAndRedoAMoveACopyADeletionAndAFloorMaterial()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Transform sofa = Sofa(run);
            Click(run, sofa.renderer.bounds.center);
            Drag(run, new Vector3(3f, 0f, 1.5f), new Vector3(2f, 0f, 1f));
            Undo("Undo");
            Near(new Vector3(3f, 0f, 1.5f), sofa.position);
            Undo("Redo");
            Near(new Vector3(2f, 0f, 1f), sofa.position);

            // A copy goes with the undo and comes back with the redo.
            Key(run, KeyCode.V);
            Assert.True(run.Until(() => Catalogue.Loaded("2001").Count == 2, 200));
            Undo("Undo");
            Assert.True(run.Until(() => Catalogue.Loaded("2001").Count == 1, 10));
            Undo("Redo");
            Assert.True(run.Until(() => Catalogue.Loaded("2001").Count == 2 && !Database.state.busy, 200));
            Near(new Vector3(2.2f, 0f, 1.2f), Catalogue.Loaded("2001")[1].position);

            // The plan's door, deleted, comes back into its hole with the undo; the redo takes it
            // again and closes its wall.
            Model3D room = cvc.model3ds[0];
            System.Func<int> notched = () => room.root.GetComponentsInChildren<MeshFilter>().Count(w => w.name.Contains("wall_inner") && w.sharedMesh.vertices.Length == 8);
            Click(run, PlanDoor().renderer.bounds.center);
            Key(run, KeyCode.Delete);
            Assert.True(run.Until(() => PlanDoor() == null && room.holes.Count == 0 && !Database.state.busy, 200));
            Undo("Undo");
            Assert.True(run.Until(() => PlanDoor() != null && room.holes.Count == 1 && !Database.state.busy, 200));
            Assert.Equal(1, notched());
            Undo("Redo");
            Assert.True(run.Until(() => PlanDoor() == null && !Database.state.busy, 200));
            Assert.Empty(room.holes);
            Assert.Equal(0, notched());

            // A floor tile's material goes back to the floor's own, and comes again.
            GameObject floor = cvc.model3ds[0].root.transform.Find("Face_Full").gameObject;
            Catalogue.Place(run, 2, "地面", "地砖", "仿古地砖", new Vector3(1f, 0f, 2.5f), () => floor.renderer.material.name.StartsWith("tile_3001") && !Database.state.busy);
            Undo("Undo");
            Assert.Equal(floor.GetComponent<Model3DController>().defaultMaterial.name, floor.renderer.sharedMaterial.name);
            Undo("Redo");
            Assert.True(run.Until(() => floor.renderer.material.name.StartsWith("tile_3001") && !Database.state.busy, 200));
        }
    }

    [Fact]
    public void J55_UndoAndRedoOfAFurniturePartsMaterial()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            Transform sofa = Sofa(run);
            Transform seat = sofa.Find("坐垫");
            Click(run, seat.renderer.bounds.center, 0, false, 2);
            run.Frames(200);
            Click(run, seat.renderer.bounds.center);
            List<NGUIProductUIController> tiles = Catalogue.Tiles(run, "Materials/List");
            string red = run.Server.BaseUrl + "upload/unity3d/Catalogue/fabric_red.unity3d.ec", grey = red.Replace("red", "grey");
            foreach (string url in new[] { red, grey })
            {
                Catalogue.Drop(Catalogue.Tile(tiles, url == red ? "红色布艺" : "灰色布艺"), seat.renderer.bounds.center);
                Assert.True(run.Until(Catalogue.Heard(run, "ReplaceMaterial_Success_MaterialPackage=" + url), 500), string.Join(", ", run.HostCalls.ToArray()));
            }
            System.Func<string> worn = () => sofa.parent.GetComponent<ObjectData>().lp.mixPrams.Single().maturl;
            Assert.Equal(grey, worn());

            // The material undo puts the red back; its redo the grey.
            Catalogue.Click(GameObject.Find("UI_Comm_Root").transform.Find("Topmenu/MaterialUndoContainer/Undo").gameObject);
            Assert.True(run.Until(() => worn() == red, 500));
            Catalogue.Click(GameObject.Find("UI_Comm_Root").transform.Find("Topmenu/MaterialUndoContainer/Redo").gameObject);
            Assert.True(run.Until(() => worn() == grey, 500));
        }
    }
}
