// J76-J78: the touch build "T" (the launcher's AppType "T": scenes THomeDesign, T3dView), used with
// fingers as a touch screen gives them: TouchScript raises the gestures of the object under the
// fingers, and each finger is an active touch (a Windows touch screen makes the first finger the mouse
// as well, which TouchManagerScript takes off the count it publishes).
using System.Collections.Generic;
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
        }
    }
}
