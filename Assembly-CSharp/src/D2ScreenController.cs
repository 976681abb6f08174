/*
 * Routes touch gestures in the 2D plan view to the design camera, the line and rectangle drawing
 * tools and individual plan elements. Start caches the gesture components on this object and
 * subscribes the handlers, and OnDestroy removes the same subscriptions. Each handler branches on
 * the shared static CameraDesignController.currentOperate, and some also check
 * Database.curTouchCount. A first-finger press picks the element under the finger. Later pan,
 * release and long-press events on the same touch go to that element, while presses and pans over
 * empty space move the camera and record an undo step when they finish.
 */
using System;
using UnityEngine;
using HomeTypeCore;
using System.Xml.Serialization;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class D2ScreenController : MonoBehaviour
{

    SimplePanGesture panGesture;
    SimpleScaleGesture scaleGesture;
    PressGesture pressGesture;
    ReleaseGesture releaseGesture;
    LongPressGesture longPressGesture;
    Camera camera;
    CameraDesignController cameraDesignController;
    NGUICommUIController nguiCommUIController;
    /// <summary>
    /// Element picked by the last first-finger press in DOPEmpty mode, or null if nothing was hit.
    /// It is not cleared on release, so it stays set until the next such press. Tests like !element
    /// use Unity's object truth check, which is also false for a destroyed element.
    /// </summary>
    TouchElementController element;
    /// <summary>
    /// Set when a pan starts over empty space in DOPEmpty mode, so that PanCompletedHandler records
    /// one camera undo step for the whole drag.
    /// </summary>
    bool isMoveScreen = false;

    void Start()
    {
        camera = GetComponent<TouchScript.Layers.FullscreenLayer>().Camera;
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
        panGesture = GetComponent<SimplePanGesture>();
        scaleGesture = GetComponent<SimpleScaleGesture>();
        pressGesture = GetComponent<PressGesture>();
        releaseGesture = GetComponent<ReleaseGesture>();
        longPressGesture = GetComponent<LongPressGesture>();
        scaleGesture.Scaled += ScaleGesture_Scaled;
        scaleGesture.ScaleCompleted += ScaleGesture_ScaleCompleted;
        pressGesture.Pressed += PressGesture_Pressed;
        releaseGesture.Released += ReleaseGesture_Released;
        longPressGesture.LongPressed += LongPressGesture_LongPressed;

        panGesture.Panned += PanHandler;
        panGesture.PanStarted += PanStartedHandler;
        panGesture.PanCompleted += PanCompletedHandler;
    }

    void OnDestroy()
    {
        panGesture.Panned -= PanHandler;
        panGesture.PanStarted -= PanStartedHandler;
        panGesture.PanCompleted -= PanCompletedHandler;
        scaleGesture.Scaled -= ScaleGesture_Scaled;
        scaleGesture.ScaleCompleted -= ScaleGesture_ScaleCompleted;
        pressGesture.Pressed -= PressGesture_Pressed;
        releaseGesture.Released -= ReleaseGesture_Released;
        longPressGesture.LongPressed -= LongPressGesture_LongPressed;
    }

    /// <summary>
    /// Casts a ray from the camera through the screen point, with infinite length. Null means
    /// either that nothing on the layer was hit or that the hit collider has no
    /// TouchElementController.
    /// </summary>
    TouchElementController HitElement(Vector3 mousePosition)
    {
        // Only the layer PL_PolygonDraw puts the plan elements on is tested.
        int Layer_mask = 1 << LayerMask.NameToLayer(HomeTypeCore.LayerName.Polygon.ToString());
        Ray ray = camera.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, Layer_mask))
        {
            return hit.collider.GetComponent<TouchElementController>();
        }
        else
        {
            return null;
        }
    }

    void PressGesture_Pressed(object sender, EventArgs e)
    {
        // Runs only when no touch is already counted, so a second finger joining a gesture does
        // not re-pick the element or reset the camera anchor.
        if (Database.curTouchCount != 0)
        {
            return;
        }
        if (CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPDrawBrush || CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPDrawLine)
        {
        }
        else if (CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPEmpty)
        {
            // In the drawing modes this assignment is skipped, so element keeps whatever the last
            // empty-mode press picked.
            element = HitElement((Vector3)pressGesture.ScreenPosition);
            if (element != null)
            {
                element.OnMouseDownHandler(pressGesture.ScreenPosition);
            }
        }
        
        // Runs in every mode once past the touch-count check. It gives the camera controller the
        // starting point that later pan deltas are measured from.
        cameraDesignController.TouchHandleCameraDown(pressGesture.ScreenPosition);
        
    }

    void ReleaseGesture_Released(object sender, EventArgs e)
    {
        if (CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPDrawBrush || CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPDrawLine)
        {
            // Finishes the line or rectangle stroke that began with the press.
            cameraDesignController.TouchHandlerBrushRelease(releaseGesture.ScreenPosition);
        }
        else if(CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPEmpty && element)
        {
            element.OnMouseUpHandler(releaseGesture.ScreenPosition);
        }

    }

    void PanStartedHandler(object sender, EventArgs e)
    {
        // Only a pan that starts away from any element counts as moving the screen. Panning an
        // element drags it without an undo entry here.
        if (CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPEmpty && !element)
        {
            isMoveScreen = true;
        }
       
    }

    void PanHandler(object sender, EventArgs e)
    {
        // Only one-finger pans are handled, so the second finger of a pinch never also pans or
        // drags.
        if (Database.curTouchCount != 1)
        {
            return;
        }
        if (CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPDrawBrush || CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPDrawLine)
        {
            cameraDesignController.TouchHandlerBrushMove(panGesture.ScreenPosition);
        }
        else if(CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPEmpty && !element)
        {
            // Dragging the camera or an element first calls ClearOp on the design controller. The
            // element branch also hides the pop-up menu so it does not stay at a stale position.
            cameraDesignController.ClearOp();
            cameraDesignController.TouchHandleCamera(panGesture.ScreenPosition);
        }else if(CameraDesignController.currentOperate == DesginOps.DOPEmpty && element)
        {
            cameraDesignController.ClearOp();
            Database.showPop = false;
            element.OnMouseDragHandler(panGesture.ScreenPosition);
        }

    }

    void PanCompletedHandler(object sender, EventArgs e)
    {
        if (Database.curTouchCount != 1)
        {
            return;
        }
        // Reset before recording so a later pan that starts on an element does not record a camera
        // step.
        if (isMoveScreen)
        {
            isMoveScreen = false;
            SystemUndo.CameraTranform(cameraDesignController.camera);
        }
        
    }

    void ScaleGesture_Scaled(object sender, EventArgs e)
    {
        // Pinch zoom runs only with exactly two touches, and only in DOPEmpty mode, so it never
        // zooms while drawing.
        if (Database.curTouchCount != 2)
        {
            return;
        }
        if(CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPEmpty)
        {
            // LocalDeltaScale is the per-frame scale ratio, so subtracting 1 gives a signed step.
            // For example, 1.05 (fingers spreading) gives 0.05 and 0.95 gives -0.05.
            cameraDesignController.TouchHandleCameraScale(scaleGesture.LocalDeltaScale - 1);
        }
    }

    void ScaleGesture_ScaleCompleted(object sender, EventArgs e)
    {
        // Unlike the scale step, this has no touch-count check, so every completed pinch in
        // DOPEmpty mode records the camera transform.
        if (CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPEmpty)
        {
            SystemUndo.CameraTranform(cameraDesignController.camera);
        }
    }

    void LongPressGesture_LongPressed(object sender, EventArgs e)
    {
        // Needs an element from the earlier press. OnTouchLong is called before PopHandler opens
        // that element's menu at the finger position.
        if(CameraDesignController.currentOperate == HomeTypeCore.DesginOps.DOPEmpty && element)
        {
            element.OnTouchLong();
            element.PopHandler(longPressGesture.ScreenPosition);
        }

    }

}
