/*
 * Maps touch gestures in the 3D views to camera movement, selected-model manipulation and a
 * context menu. Each handler returns early while a screen window is open. With nothing selected,
 * handlers pick a camera routine from Database.state.curViewMode. With a selection, AloneView
 * still drives the camera, and other modes move or rotate the first selected model. A long press
 * either clears the selection or selects the model under the finger and opens the pop menu. A tap
 * sends the first- or third-person walker to the tapped point, or retargets the hover centre on
 * the tapped model.
 */
using System;
using UnityEngine;
using HomeTypeCore;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class D3ScreenController : MonoBehaviour
{

    public FreeLookCam freeLookCam;
    public Camera freeCamera;
    public GameObject firstPersonController;

    SimplePanGesture panGesture;

    SimpleRotateGesture rotateGesture;

    SimpleScaleGesture scaleGesture;

    LongPressGesture longGesture;

    TapGesture tapGesture;

    CameraViewController cameraViewController;

    NGUIObjectTransform nguiObjectTransform;

    D3TouchPopManager popManager;

    //当前控制是否使用转动
    NetMouseLook contorllerLook;
    /// <summary>
    /// Mouse-look components on the first-person body and on the FirstCamera child. Both receive
    /// the same pan delta, and they are looked up again on pan if found null.
    /// </summary>
    NetMouseLook cameraLook;

    //最开始显示的
    string[] targetsNames = new string[] { 
        "Delete", 
        "Copy",
        "Center",
        "LeftRota",
        "RightRota",
        "Cancel" };

    void OnGUI()
    {
    }

    void Start()
    {
        panGesture = GetComponent<SimplePanGesture>();
        rotateGesture = GetComponent<SimpleRotateGesture>();
        scaleGesture = GetComponent<SimpleScaleGesture>();
        longGesture = GetComponent<LongPressGesture>();
        tapGesture = GetComponent<TapGesture>();
        // Marking scale as friendly lets twist and pinch be recognised together in one two-finger
        // gesture.
        rotateGesture.AddFriendlyGesture(scaleGesture);
        panGesture.Panned += PanHandler;
        panGesture.PanStarted += PanStartedHandler;
        panGesture.PanCompleted += PanCompletedHandler;
        rotateGesture.Rotated += RotateHandler;
        scaleGesture.Scaled += ScaleHandler;
        longGesture.LongPressed += LongHandler;
        tapGesture.Tapped += TapDoubleHandler;
        cameraViewController = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        nguiObjectTransform = (NGUIObjectTransform)FindObjectOfType(typeof(NGUIObjectTransform));
        popManager = (D3TouchPopManager)FindObjectOfType(typeof(D3TouchPopManager));
        
        contorllerLook = firstPersonController.GetComponent<NetMouseLook>();
        // FindChild throws if FirstCamera is missing, because GetComponentInChildren is then
        // called on null.
        cameraLook = firstPersonController.transform.FindChild("FirstCamera").GetComponentInChildren<NetMouseLook>();
    }

    void OnDestroy()
    {
        panGesture.Panned -= PanHandler;
        panGesture.PanStarted -= PanStartedHandler;
        panGesture.PanCompleted -= PanCompletedHandler;
        rotateGesture.Rotated -= RotateHandler;
        scaleGesture.Scaled -= ScaleHandler;
        longGesture.LongPressed -= LongHandler;
        tapGesture.Tapped -= TapDoubleHandler;
    }

    bool isOverThisObject(Vector3 mpos)
    {
        // IsSelected returns -1 when the object hit under the point is not in the selection, so
        // this is true only for a press on an already selected model.
        int stuPutIndex = SelectedObject.IsSelected(Utility.HitCheck(mpos), Database.selectedObjects);
        if (stuPutIndex == -1)
            return false;
        return true;
    }

    void PanHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        // Any pan stops auto cruise and restarts its timer, so touching the screen interrupts an
        // automatic walk.
        AutoCruiseController acc = firstPersonController.GetComponent<AutoCruiseController>();
        acc.Stop();
        acc.ReTimer();
        //触屏系数调节
        Vector3 diffValue = panGesture.NormalizedScreenPosition - panGesture.PreviousNormalizedScreenPosition;
        diffValue *= 30;
        if (Database.selectedObjects.Count == 0)
        {
            switch (Database.state.curViewMode)
            {
                case ViewModeName.BirdView:
                    cameraViewController.TouchHandleBirdView(diffValue);
                    break;
                case ViewModeName.TopView:
                    cameraViewController.TouchHandleTopView(diffValue);
                    break;
                case ViewModeName.TripView:
                    // The references are fetched again here in case they were null, and each call
                    // is guarded separately, so a missing camera look does not stop the body from
                    // turning.
                    if (contorllerLook == null)
                    {
                        contorllerLook = firstPersonController.GetComponent<NetMouseLook>();
                    }
                    if (cameraLook == null)
                    {
                        cameraLook = firstPersonController.transform.FindChild("FirstCamera").GetComponentInChildren<NetMouseLook>();
                    }
                    if (contorllerLook != null)
                    {
                        contorllerLook.TouchEvent(diffValue);
                    }
                    if (cameraLook != null)
                    {
                        cameraLook.TouchEvent(diffValue);
                    }
                    break;
                // RealityView reuses the bird-view orbit. View modes not listed here, such as
                // AloneView with no selection, ignore the pan.
                case ViewModeName.RealityView:
                    cameraViewController.TouchHandleBirdView(diffValue);
                    break;
                case ViewModeName.ThirdView:
                    freeLookCam.TouchHandleRotationMovement(diffValue.x, diffValue.y);
                    break;
            }
        }
        else if (Database.state.curViewMode == ViewModeName.AloneView)
        {
            // In AloneView a pan orbits the camera even though an object is selected, so the
            // isolated model is never dragged.
            cameraViewController.TouchHandleBirdView(diffValue);
        }
        else
        {
            // Moves the selected model to follow the finger. PanStartedHandler and
            // PanCompletedHandler bracket this same branch with PanStart and PanCompleted, so
            // their three-way conditions must stay identical to this one.
            nguiObjectTransform.TouchMoveObject(panGesture.ScreenPosition);
        }
    }

    void PanStartedHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        if (Database.selectedObjects.Count == 0)
        {
            //nothing todo
        }
        else if (Database.state.curViewMode == ViewModeName.AloneView)
        {
        }
        else
        {
            nguiObjectTransform.PanStart(panGesture.ScreenPosition);
        }
    }

    void PanCompletedHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        if (Database.selectedObjects.Count == 0)
        {
            //nothing todo
        }
        else if (Database.state.curViewMode == ViewModeName.AloneView)
        {
        }
        else
        {
            nguiObjectTransform.PanCompleted();
        }
    }

    void ScaleHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        // For example, a ratio of 0.9 becomes -0.1. ThirdView has no case here, so a pinch does
        // nothing in that mode.
        float factor = scaleGesture.LocalDeltaScale - 1;
        if (Database.selectedObjects.Count == 0)
        {
            switch (Database.state.curViewMode)
            {
                case ViewModeName.BirdView:
                    cameraViewController.TouchHandleBirdViewScale(factor);
                    break;
                case ViewModeName.TopView:
                    cameraViewController.TouchHandleTopviewScale(factor);
                    break;
                case ViewModeName.TripView:
                    cameraViewController.TouchHandleTripViewScale(factor);
                    break;
                case ViewModeName.RealityView:
                    cameraViewController.TouchHandleBirdViewScale(factor);
                    break;
            }
        }
        else if (Database.state.curViewMode == ViewModeName.AloneView)
        {
            cameraViewController.TouchHandleBirdViewScale(factor);
        }
    }

    void RotateHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        
        if (Database.selectedObjects.Count == 0)
        {
            //nothing todo
        }
        else if (Database.state.curViewMode == ViewModeName.AloneView)
        {
            //nothing todo
        }
        else
        {
            // Only the first selected model turns. The angle accumulates on its ModelData, and the
            // rotation is rebuilt from initRotation each frame instead of compounding. For
            // example, curRotationAngle 90 and delta 5 give 85 degrees about the up axis, applied
            // after initRotation.
            float delta = rotateGesture.DeltaRotation;
            ModelData md = Database.selectedObjects[0].model.GetComponent<ModelData>();
            md.curRotationAngle -= delta;
            Database.selectedObjects[0].model.transform.localRotation = (md.initRotation * Quaternion.AngleAxis(md.curRotationAngle, Vector3.up));
        }
    }

    void LongHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        // Long press has no meaning in the first-person walk view and is ignored there.
        if (Database.state.curViewMode == ViewModeName.TripView)
        {
            return;
        }
        // A long press on something already selected acts as deselect: it clears the selection and
        // hides the menu.
        if (isOverThisObject(longGesture.ScreenPosition))
        {
            nguiObjectTransform.CancelSelectAll();
            Database.showPop = false;
        }
        else
        {
            InputFilter inputFilter = new InputFilter();
            inputFilter.mousePosition = longGesture.ScreenPosition;
            // HitObject tries to select the model under the finger and reports success. Only a
            // successful selection opens the context menu.
            bool selected = nguiObjectTransform.HitObject(inputFilter);
            if (selected)
            {
                //显示模型信息
                PopHandler(longGesture.ScreenPosition);
            }
            else
            {
                // In AloneView a miss on a whole model tries to select a sub-part of the isolated
                // model instead.
                if (Database.state.curViewMode == ViewModeName.AloneView)
                {
                    nguiObjectTransform.TouchSelectSubInAloneView(inputFilter);
                }
            }
            
        }
    }

    void TapDoubleHandler(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        if (Database.state.curViewMode == ViewModeName.TripView)
        {
            // Raycasts with the first-person camera and its own culling mask. A hit sends auto
            // cruise toward the hit point after stopping any current run.
            Camera cur = firstPersonController.transform.FindChild("FirstCamera").gameObject.camera;
            RaycastHit hit = Utility.HitCheck(tapGesture.ScreenPosition, cur, cur.cullingMask);
            if (hit.collider != null)
            {
                AutoCruiseController acc = firstPersonController.GetComponent<AutoCruiseController>();
                acc.Stop();
                acc.ReTimer();
                acc.TouchTargetEvent(hit.point);
            }
        }
        else if (Database.state.curViewMode == ViewModeName.ThirdView)
        {
            // The third-person controller is looked up on every tap, and the tap is ignored if
            // none exists. The free camera is used for the raycast.
            ThirdPersonUserControl tpuc = (ThirdPersonUserControl)FindObjectOfType(typeof(ThirdPersonUserControl));
            if (tpuc != null)
            {
                RaycastHit hit = Utility.HitCheck(tapGesture.ScreenPosition, freeCamera, freeCamera.cullingMask);
                if (hit.collider != null)
                {
                    tpuc.MoveTo(hit.point, tapGesture.ScreenPosition);
                }
            }
        }
        else
        {
            RaycastHit hit = Utility.HitCheck(tapGesture.ScreenPosition);
            if(hit.collider != null)
            {
                GameObject parentObj, father, modelobj;
                int type;
                string id;
                // Resolves the hit into its related objects. Only a model carrying ModelData, with
                // a parent present, moves the hover target.
                HomeTypeCore.Utility.FindRelevanceObjects(hit, out parentObj, out father, out modelobj, out type, out id);
                if(modelobj!=null && parentObj!=null && modelobj.GetComponent<ModelData>()!=null)
                {
                    // Stores the current centre as the start and the parent's renderer bounds
                    // centre as the end, giving the camera controller both ends of the hover move.
                    cameraViewController.hoverCenterFrom = cameraViewController.hoverCenter;
                    cameraViewController.hoverCenterTo = parentObj.renderer.bounds.center;
                }
            }
        }
    }

    void PopHandler(Vector3 mpos)
    {
   
        // Does nothing without a selection. The menu contents depend only on the first selected
        // object.
        if (Database.selectedObjects.Count > 0)
        {
            int[] indexs;
            // Models get the full six-icon menu, while any other holdType gets only Center, Delete
            // and Cancel.
            if (Database.selectedObjects[0].holdType == HoleType.Model)
            {
                indexs = Utility.GetIconIndex(targetsNames, new string[] {  "Copy",
                                                                            "Center",
                                                                            "LeftRota",
                                                                            "RightRota",
                                                                            "Delete",
                                                                            "Cancel"});
            }
            else
            {
                indexs = Utility.GetIconIndex(targetsNames, new string[] { "Center",
                                                                            "Delete",
                                                                            "Cancel"});
            }
            // showPop is set before SetPop positions the chosen icons at the touch point.
            Database.showPop = true;
            popManager.SetPop(indexs, mpos);
        }
    }

}
