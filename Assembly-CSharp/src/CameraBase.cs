/*
 * Sends filtered input to the camera that Database.state.cameraName marks as active; subclasses
 * override the virtual hooks for hit tests, camera moves, jumps and character control. Each call
 * handles at most one of mouse-down, mouse-up, click, drag or key release, and then always passes
 * scroll, movement and look input on. The selected-object index stored on mouse-down decides
 * whether a later drag moves the camera.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraBase : MonoBehaviour
{
    public SignalSends sendViewSceneController;
    public SignalSends sendAnimManager;

     

    void UserAction(object obj)
    {
        var input = obj as InputFilter;

        // Every camera receives the same call, so the name check lets only the active one respond.
        if (input == null || this.name != Database.state.cameraName.ToString())
            return;

        if (input.mouseDownValue > 0)
        {
            // The index, or -1 for none, is kept until mouse-up; while it is 0 or more, drags are
            // skipped, so dragging a selected object does not move the camera.
            Database.isOverSelected = OverObjectCheck(input);
            Debug.Log(Database.isOverSelected);
        }
        else if (input.mouseUpValue > 0)
        {
            Database.isOverSelected = -1;
        }
        else if (input.mouseEvent == MouseEvent.LeftButton)
        {
            input.SetHit(ClickHitCheck(input));
        }
        else if (input.mouseEvent == MouseEvent.RightButton)
        {
            input.SetHit(ClickHitCheck(input));

            // A right click on any collider jumps to the main camera, unless that camera is
            // already active.
            if (input.hit.collider != null && (this.camera.name != CameraName.CameraMainController.ToString()))
            {
                CameraJump(CameraName.CameraMainController);
            }
        }
        else if (input.mouseEvent == MouseEvent.MiddleButton)
        {
            if (camera.name != CameraName.CameraMainController.ToString())
            {
                ReturnEditCamera();
            }
        }
        else if (input.mouseDragValue > 0 && Database.isOverSelected < 0)
        {
            TransformCamera(input);
        }
        else if (input.keyCodeUp == KeyCode.Space)
        {
            // keyCodeUp is cleared on the shared input object, so anything else that reads it does
            // not handle the same release again.
            input.keyCodeUp = KeyCode.None;
            CameraJump(CameraName.Empty);
        }
        else if (input.keyCodeUp == KeyCode.P || input.keyCodeUp == KeyCode.Escape)
        {
            input.keyCodeUp = KeyCode.None;
            // P or Escape switches to the ortho camera, and from the ortho camera back to whatever
            // target each subclass gives to Empty.
            if (Database.state.cameraName != CameraName.CameraOrtho)
            {
                CameraJump(CameraName.CameraOrtho);
            }
            else
            {
                CameraJump(CameraName.Empty);
            }
        }

        if (input.scrollWheel != 0)
        {
            CameraScrollWheel(input);
        }

        if (input.moveH != 0 || input.moveV != 0)
        {
            CharacterMove(input);
        }

        // CharacterWatch runs on every call for the active camera, even when there is no mouse
        // input.
        CharacterWatch(input);

    }

    /// <summary>
    /// By default the hit is empty and its collider null, so the base right click never jumps, and
    /// OverObjectCheck returns -1, so drags are always allowed.
    /// </summary>
    virtual protected RaycastHit ClickHitCheck(HomeTypeCore.InputFilter input)
    {
        return new RaycastHit();
    }

    virtual protected int OverObjectCheck(HomeTypeCore.InputFilter input)
    {
        return -1;
    }

    virtual protected void CameraScrollWheel(HomeTypeCore.InputFilter input)
    { 
    
    }

    virtual protected void CharacterMove(HomeTypeCore.InputFilter input)
    {

    }

    virtual protected void CharacterWatch(HomeTypeCore.InputFilter input)
    {

    }

    virtual protected void CameraJump(HomeTypeCore.CameraName target)//场景跳转
    {

    }

    virtual protected void ReturnEditCamera()//返回编辑场景
    {

    }

    virtual protected void SwithEditCamera()
    {

    }

    virtual protected void SetAnimation(object obj)
    {
    }

    virtual protected void TransformCamera(HomeTypeCore.InputFilter input)
    {

    }

    virtual protected void RightClick()
    {

    }
}
