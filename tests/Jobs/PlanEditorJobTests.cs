// J13-J20, J25, J54: the 2D plan editor of the "HomeDesign" scene, reached behind the licence check
// (JobRun.ToPlan), used with the mouse and keys over the plan camera, the toolbar buttons, the menus
// and the element pickers.
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test opens its own JobRun, reaches the plan editor through ToPlan or Room, drives it with
/// simulated mouse, keys and button events, and then checks the editor's polygons, holes and undo
/// stack. xUnit builds a new instance for each test, so cdc is never carried from one test to the
/// next.
/// </summary>
public class PlanEditorJobTests
{
    /// <summary>
    /// Plan points lie in x and y with z at zero, so a vertex that has been raised or lowered on z
    /// will not match a point built here.
    /// </summary>
    static Vector3 P(float x, float y)
    {
        return new Vector3(x, y, 0f);
    }

    /// <summary>
    /// Distance is measured in all three axes, with a tolerance of 0.001.
    /// </summary>
    static bool Near(Vector3 v, float x, float y)
    {
        return (v - P(x, y)).magnitude < 0.001f;
    }

    /// <summary>
    /// Passes if any vertex is near the point, so the checks do not depend on vertex order or
    /// winding.
    /// </summary>
    static void Has(List<Vector3> vs, float x, float y)
    {
        Assert.Contains(vs, v => Near(v, x, y));
    }

    /// A key pressed and let go over the plan.
    static void Press(JobRun run, KeyCode key)
    {
        // The key is held for one frame and then released for one frame, so the down state and the
        // up state each fall in their own frame.
        Input.SetKey(key, true);
        run.Frames(1);
        Input.SetKey(key, false);
        run.Frames(1);
    }

    /// A click on a toolbar button.
    static void Tool(string name)
    {
        // Sends NGUI's OnClick to the named object, as a mouse click on it would.
        UICamera.Notify(GameObject.Find(name), "OnClick", null);
    }

    /// A click on a picker's button (a tk2d button, let go over it).
    static void Pick(string name)
    {
        // Raises the button-up event directly instead of simulating a press and release.
        GameObject.Find(name).GetComponent<tk2dButton>().RaiseButtonUp();
    }

    /// <summary>
    /// Set by Room, or by ToPlan in tests that draw nothing first.
    /// </summary>
    CameraDesignController cdc;

    /// The plan editor with a 4 x 3 room drawn with the straight brush, its snapping straightening
    /// the clicks.
    Polygon Room(JobRun run)
    {
        cdc = run.ToPlan();
        Tool("OnBrushStraight");
        // The second and third clicks are off by 0.05; the straight brush snaps them to (4, 0) and
        // (4, 3). The fifth click, back on (0, 0), closes the loop.
        run.Click(0, P(0f, 0f), P(4f, 0.05f), P(4.05f, 3f), P(0f, 3f), P(0f, 0f));
        // The room just drawn is expected at the end of the list.
        return cdc.polygons[cdc.polygons.Count - 1];
    }

    static List<UndoOperateType> Recorded()
    {
        // Keeps the stack's order. The newest entry is last, which is the one LastRecorded reads.
        return SystemUndo.undoStack.ConvertAll(s => s.type);
    }

    static UndoOperateType LastRecorded()
    {
        return SystemUndo.undoStack[SystemUndo.undoStack.Count - 1].type;
    }

    [Fact]
    public void J13_DragPansAndTheWheelZooms()
    {
        using (JobRun run = new JobRun())
        {
            cdc = run.ToPlan();
            Camera cam = cdc.camera;

            // The plan follows the mouse, so a drag of (+2, +1) from a camera at the origin moves
            // the camera by (-2, -1).
            run.Drag(P(1f, 1f), P(3f, 2f));
            Assert.Equal(-2f, cam.transform.position.x, 3);
            Assert.Equal(-1f, cam.transform.position.y, 3);
            // The middle button pans too.
            run.Drag(P(1f, 1f), P(2f, 1f), 2);
            Assert.Equal(-3f, cam.transform.position.x, 3);

            Input.SetAxis("Mouse ScrollWheel", 2f);
            run.Frames(40);
            // Forty frames of wheel input are expected to settle the zoom at orthographicSize 3.
            Assert.Equal(3f, cam.orthographicSize);
            // orthographicSize 3 shows 6 units over the screen's height, so one unit is
            // Screen.height / 6 pixels. The range allows one pixel of rounding in the rule's
            // width.
            Assert.InRange(GameObject.Find("Rule").GetComponentInChildren<UISprite>().width, Screen.height / 6 - 1, Screen.height / 6);
            // The two drags and the zoom together are expected to leave exactly two entries, both
            // CameraTransform.
            Assert.Equal(new[] { UndoOperateType.CameraTransform, UndoOperateType.CameraTransform }, Recorded().ToArray());
        }
    }

    [Fact]
    public void J14_BrushesDrawRoomsAndAnOverlapBecomesADivideWall()
    {
        using (JobRun run = new JobRun())
        {
            Polygon room = Room(run);
            Assert.True(room.isLoop);
            // 4 × 3 = 12. Abs is used because the sign of the area follows the winding.
            Assert.Equal(12f, Mathf.Abs(room.area), 3);
            Has(room.vs, 4f, 3f);
            Assert.Equal(DesginOps.Operate, CameraDesignController.currentOperate);

            Tool("OnBrushFree");
            // This 4 × 5 outline overlaps the room's east part. Rather than becoming a second
            // room, it is expected to become an open wall that crosses the room at (2, 0) and (2,
            // 3).
            run.Click(0, P(2f, -1f), P(6f, -1f), P(6f, 4f), P(2f, 4f), P(2f, -1f));
            Assert.Equal(2, cdc.polygons.Count);
            Polygon wall = cdc.polygons.Find(p => p != room);
            Assert.False(wall.isLoop);
            Assert.Equal(new[] { wall.id }, room.divideWallIds.ToArray());
            Has(wall.vs, 2f, 0f);
            Has(wall.vs, 2f, 3f);
            Assert.Equal(UndoOperateType.PolgonMerge, LastRecorded());

            Tool("BrushAutoRectangle");
            // The two clicks are opposite corners, so the rectangle is 1 wide and 2 tall, an area
            // of 2.
            run.Click(0, P(-2f, 4.5f), P(-1f, 2.5f));
            // Index 2 is the third polygon, after the room and the dividing wall.
            Polygon rect = cdc.polygons[2];
            Assert.True(rect.isLoop);
            Assert.Equal(2f, Mathf.Abs(rect.area), 3);
        }
    }

    [Fact]
    public void J15_ATemplateRoomIsPlacedWhereItIsDropped()
    {
        using (JobRun run = new JobRun())
        {
            cdc = run.ToPlan();

            Pick("Home12");
            // The template's vertices are expected to be placed relative to the drop point at (1,
            // 1).
            run.Click(0, P(1f, 1f));

            Polygon room = Assert.Single(cdc.polygons);
            // Six vertices with an area of 12, so the template is not a plain rectangle. (-1, -1)
            // and (3, 1) pin where the drop put it.
            Assert.Equal(6, room.vs.Count);
            Assert.Equal(12f, Mathf.Abs(room.area), 3);
            Has(room.vs, -1f, -1f);
            Has(room.vs, 3f, 1f);
            Assert.Equal(UndoOperateType.CreateObject, LastRecorded());
        }
    }

    [Fact]
    public void J16_PointsWallsAndRoomsAreDragged()
    {
        using (JobRun run = new JobRun())
        {
            Polygon room = Room(run);
            Tool("OnSelectObject");

            // A drag that starts on a corner moves only that vertex.
            run.Drag(P(4f, 0f), P(5f, 0f));
            Has(room.vs, 5f, 0f);
            // (2, 3) is the middle of the north wall, so the whole wall moves: both of its ends go
            // up by 1.
            run.Drag(P(2f, 3f), P(2f, 4f));
            Has(room.vs, 0f, 4f);
            Has(room.vs, 4f, 4f);
            // A drag from inside the room moves every vertex by (-1, -1), so (0, 0) goes to (-1,
            // -1) and (4, 4) goes to (3, 3).
            run.Drag(P(2f, 2f), P(1f, 1f));
            Has(room.vs, -1f, -1f);
            Has(room.vs, 3f, 3f);

            // Two clicks on the same spot of the moved north wall, from (-1, 3) to (3, 3), add a
            // vertex there, taking the count from 4 to 5.
            run.Click(0, P(1f, 3f), P(1f, 3f));
            Assert.Equal(5, room.vs.Count);
            Has(room.vs, 1f, 3f);
        }
    }

    [Fact]
    public void J17_AWallTakesATypedLengthAndARoomAFloorStep()
    {
        using (JobRun run = new JobRun())
        {
            Polygon room = Room(run);
            Tool("OnSelectObject");

            run.Click(0, P(2f, 0f));
            UIInput length = cdc.nguiLengthMenu.GetComponentInChildren<UIInput>();
            // The 4 m wall is shown as 400, so the 500 typed below is 5 m.
            Assert.Equal("400", length.value);
            length.value = "500";
            Tool("MoveBoth");
            Tool("LengthMenu/Submit");
            // MoveBoth spreads the extra 1 m over both ends, 0.5 each. The north corner (4, 3)
            // stays where it was.
            Has(room.vs, -0.5f, 0f);
            Has(room.vs, 4.5f, 0f);
            Has(room.vs, 4f, 3f);

            run.Click(0, P(2f, 1.5f));
            Tool("PopStaggeredMenu");
            Assert.True(cdc.nguiStaggeredMenu.activeSelf);
            Tool("Control_Toggle");
            cdc.nguiStaggeredMenu.GetComponentInChildren<UIInput>().value = "200";
            Tool("StaggeredMenu/Submit");
            // Every vertex gets the step on z; the value -1.5 is what the editor is expected to
            // store for 200.
            Assert.All(room.vs, v => Assert.Equal(-1.5f, v.z, 3));
            Assert.False(cdc.nguiStaggeredMenu.activeSelf);
        }
    }

    [Fact]
    public void J18_WallsAreHiddenRoomsTurnedAndAnOpenedRoomBecomesABalcony()
    {
        using (JobRun run = new JobRun())
        {
            Polygon room = Room(run);
            Tool("OnSelectObject");

            // The click picks the north wall, and hiding it records one index pair in
            // balconyVsIndex.
            run.Click(0, P(2f, 3f));
            Tool("OnToHideSegment");
            Assert.Single(room.balconyVsIndex);
            // The line for the hidden wall is named after the pair of vertex indices it joins.
            Assert.NotNull(GameObject.Find("Line_hide_" + room.balconyVsIndex[0][0] + "_" + room.balconyVsIndex[0][1]));

            run.Click(0, P(2f, 1.5f));
            Tool("OnRotation");
            float width = room.vs.ConvertAll(v => v.x).Max() - room.vs.ConvertAll(v => v.x).Min();
            // Turned by 45 degrees, a 4 × 3 rectangle spans (4 + 3) × cos 45°, about 4.95, in x.
            // Its area is unchanged.
            Assert.Equal(7f * Mathf.Sqrt(0.5f), width, 3);
            Assert.Equal(12f, Mathf.Abs(room.area), 3);

            // a pause, so that the next click is not a double click
            run.Frames(10);
            // After the turn, walls no longer lie on round coordinates, so the clicks use
            // midpoints of the room's own segments.
            run.Click(0, (room.vs[0] + room.vs[1]) * 0.5f);
            // Deleting a wall opens the room's loop.
            Press(run, KeyCode.Delete);
            Assert.False(room.isLoop);
            run.Frames(10);
            run.Click(0, (room.vs[1] + room.vs[2]) * 0.5f);
            Tool("OnBalcony");
            Assert.True(room.isBalcony);
        }
    }

    [Fact]
    public void J19_DoorsAndWindowsGoIntoWallsWhereTheyFit()
    {
        using (JobRun run = new JobRun())
        {
            Polygon room = Room(run);

            Pick("door1");
            // (2, 0) is the middle of the south wall.
            run.Click(0, P(2f, 0f));
            HoleData door = Assert.Single(room.holes);
            Assert.Equal(HoleType.Door, door.type);
            Assert.Equal(Database.defaultDoors[0].url, door.modelurl);
            Assert.Equal(2f, door.center.x, 3);

            Pick("window1");
            // At 2.6 the window is expected to be refused beside the door; at 3.2 it is expected
            // to be placed.
            run.Click(0, P(2.6f, 0f));
            Assert.Single(room.holes);
            run.Click(0, P(3.2f, 0f));
            HoleData window = room.holes.Find(h => h.type == HoleType.Window);
            Assert.Equal(3.2f, window.center.x, 3);

            Tool("OnSelectObject");
            GameObject icon = GameObject.Find("door_");
            icon.GetComponent<ElementController>().ChangeDirection();
            // The expected direction after one turn.
            Assert.Equal(DoorDirction.backwards | DoorDirction.frontleft, door.doorDirction);
            // The drag starts at the icon's drawn centre, so it is sure to begin on the icon.
            Vector3 grip = icon.renderer.bounds.center;
            run.Drag(grip, grip - P(0.5f, 0f));
            // The door is looked up again, so the check holds whether the move edits the hole or
            // replaces it.
            door = room.holes.Find(h => h.type == HoleType.Door);
            Assert.Equal(1.5f, door.center.x, 3);
        }
    }

    [Fact]
    public void J20_StairsPostsAndLabelsArePlaced()
    {
        using (JobRun run = new JobRun())
        {
            Polygon room = Room(run);

            Pick("stairs1");
            // The stairs go inside the room and are kept in the room's stairsData.
            run.Click(0, P(1f, 1.5f));
            StairsData stairs = Assert.Single(room.stairsData);
            Assert.True(Near(stairs.floorRect.center, 1f, 1.5f));

            Pick("post1");
            // (5, 1) lies outside the room. The post becomes its own polygon, with a corner
            // expected 0.2 from the click in both x and y.
            run.Click(0, P(5f, 1f));
            Polygon post = cdc.polygons.Find(p => p.isPost);
            Has(post.vs, 5.2f, 1.2f);

            Pick("label2");
            run.Click(0, P(3f, 1f));
            // The label is expected to get id 1.
            LabelData label = Assert.Single(room.labelData);
            Assert.Equal(1, label.id);
            Assert.True(Near(label.position, 3f, 1f));

            Tool("OnSelectObject");
            // The drags start on the stairs' and the label's centres, so each moves by the drag:
            // +1 in x, then +1 in y.
            run.Drag(P(1f, 1.5f), P(2f, 1.5f));
            Assert.True(Near(room.stairsData[0].floorRect.center, 2f, 1.5f));
            run.Drag(P(3f, 1f), P(3f, 2f));
            Assert.True(Near(room.labelData[0].position, 3f, 2f));
        }
    }

    [Fact]
    public void J20_J25_PickedStairsAndPostAreLoadedWithTheHouseIn3D()
    {
        using (JobRun run = new JobRun())
        {
            // What the launcher sets before "Update": bundle URLs are chosen by it.
            Database.platformType = PlatformType.Windows;
            Room(run);
            Pick("stairs1");
            run.Click(0, P(1f, 1.5f));
            Pick("post1");
            run.Click(0, P(3f, 2f));

            Tool("OnEnterRoom");
            // Waits up to 4000 for the host call that ends the 3D build, naming the scene it
            // stopped in if it times out.
            Assert.True(run.Until(() => run.HostCalls.Contains("unityExternal(CompleteHomeCreate)"), 4000), "stopped in " + Application.loadedLevelName);
            ObjectData[] loaded = Object.FindObjectsOfType(typeof(ObjectData)).Cast<ObjectData>().ToArray();
            ObjectData stairs = Assert.Single(loaded, o => o.lp.url.Contains("stairs_base_1"));
            // The plan point (1, 1.5) becomes (1, 0, 1.5) in 3D: the plan's y becomes the world's
            // z, at floor height.
            Assert.Equal(new Vector3(1f, 0f, 1.5f), stairs.lp.position);
            // A flight of steps, copies of the first in its container, each a step's rise (0.18)
            // above the last.
            ObjectData flight = Assert.Single(loaded, o => o.lp.url.Contains("stairs_step_1"));
            List<float> steps = flight.GetComponentsInChildren<ModelData>().Select(m => m.lp.position.y).OrderBy(y => y).ToList();
            Assert.True(steps.Count > 1, steps.Count + " steps");
            Assert.Equal(0.18f, steps[1] - steps[0], 3);
            // The post's walls are built beside the room's.
            Polygon post = Assert.Single(Database.pd.polygons, p => p.isPost);
            // The post's root object is expected to have built children.
            Assert.NotEqual(0, GameObject.Find("HomeRoot_" + post.id).transform.childCount);
        }
    }

    [Fact]
    public void J54_ADeletedRoomComesBackWithUndoAndGoesAgainWithRedo()
    {
        using (JobRun run = new JobRun())
        {
            Room(run);
            Tool("OnSelectObject");
            run.Click(0, P(2f, 1.5f));
            Tool("OnDelete");
            // Deleting the only room leaves the list empty.
            Assert.Empty(cdc.polygons);
            Assert.Equal(UndoOperateType.DeletePolygon, LastRecorded());

            // Ctrl is held around the Z press, so the editor sees Ctrl+Z.
            Input.SetKey(KeyCode.LeftControl, true);
            Press(run, KeyCode.Z);
            Input.SetKey(KeyCode.LeftControl, false);
            Polygon back = Assert.Single(cdc.polygons);
            Assert.Equal(12f, Mathf.Abs(back.area), 3);

            // Redo is called on the controller directly rather than through a key.
            Object.FindObjectOfType<NGUICommUIController>().OnRedo();
            Assert.Empty(cdc.polygons);
        }
    }
}
