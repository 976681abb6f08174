// J13-J20, J54: the 2D plan editor of the "HomeDesign" scene, reached behind the licence check
// (JobRun.ToPlan), used with the mouse and keys over the plan camera and the toolbar buttons.
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlanEditorJobTests
{
    readonly ITestOutputHelper output;
    public PlanEditorJobTests(ITestOutputHelper o) { output = o; }

    static Vector3 P(float x, float y)
    {
        return new Vector3(x, y, 0f);
    }

    static void Has(List<Vector3> vs, float x, float y)
    {
        Assert.Contains(vs, v => (v - P(x, y)).magnitude < 0.001f);
    }

    /// A click on a toolbar button.
    static void Tool(string name)
    {
        UICamera.Notify(GameObject.Find(name), "OnClick", null);
    }

    /// The 4 x 3 room drawn with the straight brush.
    static Polygon Room(JobRun run, CameraDesignController cdc)
    {
        Tool("OnBrushStraight");
        run.Click(0, P(0f, 0f), P(4f, 0.05f), P(4.05f, 3f), P(0f, 3f), P(0f, 0f));
        return cdc.polygons[cdc.polygons.Count - 1];
    }

    static List<UndoOperateType> Recorded()
    {
        return SystemUndo.undoStack.ConvertAll(s => s.type);
    }

    void Dump(JobRun run)
    {
        lock (run.Log) foreach (string l in run.Log) output.WriteLine(l.Length > 300 ? l.Substring(0, 300) : l);
    }

    [Fact]
    public void J13_DragPansAndTheWheelZooms()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = run.ToPlan();
            Camera cam = cdc.camera;

            run.Drag(P(1f, 1f), P(3f, 2f));
            Assert.Equal(-2f, cam.transform.position.x, 3);
            Assert.Equal(-1f, cam.transform.position.y, 3);

            Input.SetAxis("Mouse ScrollWheel", 2f);
            run.Frames(40);
            Assert.Equal(3f, cam.orthographicSize);
            Assert.InRange(GameObject.Find("Rule").GetComponentInChildren<UISprite>().width, 127, 128);
            Assert.Equal(new[] { UndoOperateType.CameraTransform, UndoOperateType.CameraTransform }, Recorded().ToArray());
        }
    }

    [Fact]
    public void J14_BrushesDrawRoomsAndAnOverlapBecomesADivideWall()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = run.ToPlan();

            Polygon room = Room(run, cdc);
            Assert.True(room.isLoop);
            Assert.Equal(12f, Mathf.Abs(room.area), 3);
            Has(room.vs, 4f, 3f);
            Assert.Equal(DesginOps.Operate, CameraDesignController.currentOperate);

            Tool("OnBrushFree");
            run.Click(0, P(2f, -1f), P(6f, -1f), P(6f, 4f), P(2f, 4f), P(2f, -1f));
            Assert.Equal(2, cdc.polygons.Count);
            Polygon wall = cdc.polygons.Find(p => p != room);
            Assert.False(wall.isLoop);
            Assert.Equal(new[] { wall.id }, room.divideWallIds.ToArray());
            Has(wall.vs, 2f, 0f);
            Has(wall.vs, 2f, 3f);
            Assert.Equal(UndoOperateType.PolgonMerge, Recorded()[Recorded().Count - 1]);
        }
    }

    [Fact]
    public void J15_ATemplateRoomIsPlacedWhereItIsDropped()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = run.ToPlan();

            CameraDesignController.curHomeName = "Home12";
            cdc.ClearOp(DesginOps.AddTempletHome);
            run.Click(0, P(1f, 1f));

            Polygon room = Assert.Single(cdc.polygons);
            Assert.Equal(6, room.vs.Count);
            Assert.Equal(12f, Mathf.Abs(room.area), 3);
            Has(room.vs, -1f, -1f);
            Has(room.vs, 3f, 1f);
            Assert.Equal(UndoOperateType.CreateObject, Recorded()[Recorded().Count - 1]);
        }
    }

    [Fact]
    public void J16_PointsWallsAndRoomsAreDragged()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = run.ToPlan();
            Polygon room = Room(run, cdc);
            Tool("OnSelectObject");

            run.Drag(P(4f, 0f), P(5f, 0f));
            Has(room.vs, 5f, 0f);
            run.Drag(P(2f, 3f), P(2f, 4f));
            Has(room.vs, 0f, 4f);
            Has(room.vs, 4f, 4f);
            run.Drag(P(2f, 2f), P(1f, 1f));
            Has(room.vs, -1f, -1f);
            Has(room.vs, 3f, 3f);

            run.Click(0, P(1f, 3f), P(1f, 3f));
            Assert.Equal(5, room.vs.Count);
            Has(room.vs, 1f, 3f);
        }
    }
}
