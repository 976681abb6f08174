/*
 * Handles the 2D plan toolbar and full-screen gestures. Inspector-assigned toggles switch between
 * line drawing, rectangle drawing, the grid and the ruler. The gesture handlers forward pan,
 * pinch, press and release to the design camera or the active drawing tool. Every screen handler
 * does nothing while Database.isScreenWindowPop is set. Most of them first call ClearPop, which
 * hides the pop-up and discards the current measurement. Update copies the file and user names
 * from the shared UI controller every frame.
 */
using System;
using UnityEngine;
using HomeTypeCore;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class D2TouchManager : MonoBehaviour {


    public TapGesture screenTapGesture;
    public SimplePanGesture screenPanGesture;
    public PressGesture pressGesture;
    public SimpleScaleGesture scaleGesture;
    public ReleaseGesture releaseGesture;
    public UIToggle drawLineToggle;
    public UIToggle drawRectToggle;
    public UIToggle gridToggle;
    public UIToggle ruleToggle;
    public string filename;
    public string username;

    /// <summary>
    /// Records the last screen gesture kind for other code to read. Pan and scale set it, and a
    /// release sets it back to Empty.
    /// </summary>
    public static ScreenOpState state = ScreenOpState.Empty;

    CameraDesignController cameraDesignController;
    NGUICommUIController nguiCommUIController;

    public enum ScreenOpState
    {
        Empty = 0,
        Scale = 1,
        Pan = 2
    };

    void Awake()
    {
        // Grid starts on and ruler off. Database.showMeasure is also forced off so it matches the
        // ruler toggle.
        gridToggle.value = true;
        ruleToggle.value = false;
        Database.showMeasure = false;
    }

    void Update()
    {
        // The controller is only found in Start, so for the first frames before Start these public
        // fields keep their inspector values.
        if (nguiCommUIController != null)
        {
            filename = nguiCommUIController.fileName;
            username = nguiCommUIController.userName;
        }
    }

    void Start()
    {
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
       
    }

    public void DrawLineStateChanged(bool value)
    {
        ClearPop();
       
        // Turning line drawing on switches currentOperate and turns the rectangle toggle off, so
        // the two draw modes never stay on together.
        if (value)
        {
            cameraDesignController.ClearOp();
            CameraDesignController.currentOperate = HomeTypeCore.DesginOps.DOPDrawLine;
            drawRectToggle.value = false;
        }
        // ClearOp is called here only when both draw toggles end up off. Switching straight from
        // line to rectangle keeps the rectangle toggle on and skips it.
        if (cameraDesignController!=null && !value && !drawRectToggle.value)
        {
            cameraDesignController.ClearOp();
        }
     
    }

    public void DrawRectStateChanged(bool value)
    {
        ClearPop();
        // Same as the line toggle but for rectangles (DOPDrawBrush). The null check lets this run
        // during startup before Start has found the controller.
        if (value)
        {
            cameraDesignController.ClearOp();
            CameraDesignController.currentOperate = HomeTypeCore.DesginOps.DOPDrawBrush;
            drawLineToggle.value = false;
        }
        if (cameraDesignController!=null && !value && !drawLineToggle.value)
        {
            cameraDesignController.ClearOp();
        }
    }

    public void OnGridlineChanged(bool value)
    {
        if(cameraDesignController != null)
        {
            cameraDesignController.showGrid = value;
        }
        
    }

    public void OnRuleChanged(bool value)
    {
        // The toggle value is not used, and OnShowMeasure is called on every change of the ruler
        // toggle.
        if (cameraDesignController != null)
        {
            cameraDesignController.OnShowMeasure();
        }
    }

    void ScreenReleaseHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        // Resets the state before finishing the stroke, so readers of state never see Pan after
        // the finger lifts.
        state = ScreenOpState.Empty;
        cameraDesignController.TouchHandlerBrushRelease(releaseGesture.ScreenPosition);
    }

    void ScreenPannedHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        state = ScreenOpState.Pan;
        ClearPop();
        // In DOPEmpty mode a pan moves the camera. In any drawing mode it extends the current
        // stroke instead.
        if (CameraDesignController.currentOperate == DesginOps.DOPEmpty)
        {
            cameraDesignController.TouchHandleCamera(screenPanGesture.ScreenPosition);
        }
        else
        {
            cameraDesignController.TouchHandlerBrushMove(screenPanGesture.ScreenPosition);
        }
        
    }

    void ScreenScaleHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        state = ScreenOpState.Scale;
        ClearPop();
        if (CameraDesignController.currentOperate == DesginOps.DOPEmpty)
        {
            // The factor is the per-frame ratio minus 1, for example 1.1 becomes 0.1. Zoom is
            // applied only when no drawing tool is active.
            cameraDesignController.TouchHandleCameraScale(scaleGesture.LocalDeltaScale-1);
        }
    }

    void ScreenPressedHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        ClearPop();
        if (CameraDesignController.currentOperate == DesginOps.DOPEmpty)
        {
            // Anchors camera panning at the press point. In drawing modes nothing is anchored
            // here.
            cameraDesignController.TouchHandleCameraDown(pressGesture.ScreenPosition);
        }
    }

    void ScreenTappedHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        
        ClearPop();
    }

    void ScreenPanStartedHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
    }

    void ScreenPanCompletedHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        ClearPop();
    }

    void ClearPop()
    {
        Database.showPop = false;
        // Clears the measure and then drops the reference, so a second call finds it null and does
        // nothing.
        if (cameraDesignController != null && cameraDesignController.curMeasure!=null)
        {
            cameraDesignController.curMeasure.Clear();
            cameraDesignController.curMeasure = null;
        }
    }

    /// <summary>
    /// Turning both toggles off goes through their change handlers, which is where ClearOp runs
    /// once both are off.
    /// </summary>
    public void EndDrawline()
    {
        drawLineToggle.value = false;
        drawRectToggle.value = false;
    }
    public void TouchOnOpenChange(GameObject obj)
    {
        // Only the tapped object's name is passed on, so the receiving controller tells buttons
        // apart by GameObject name.
        nguiCommUIController.OnTouchOpenChange(obj.name);

    }
}
