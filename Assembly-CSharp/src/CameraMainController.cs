/*
 * Free-flying perspective camera for the main 3D view: drags move and turn it, the wheel zooms by
 * field of view, and hit tests report which selected object is under the cursor. SetAnimation
 * gives AnimManager a rotation-only move that turns the camera toward the first selected object. A
 * jump with no target goes back to the design camera.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraMainController : CameraBase
{
    public CameraMainController()
    {

    }

    void OnPostRender()
    {
        if (Database.state.cameraName.ToString() == camera.name)
        {
            DrawLine.Draw();
        }
    }

    protected override void SetAnimation(object obj)
    {
        var toCamera = obj as Camera;

        // The animation is built only when the payload is this camera, and it reads
        // selectedObjects[0], so at least one object must be selected.
        if (toCamera != null && toCamera.name == this.name)
        {
            AnimData anim = new AnimData();
            anim.name = this.name;
            anim.targetTransform = toCamera.transform;
            anim.startPositions = toCamera.transform.position;
            // Start and end positions are equal, so only the rotation animates.
            anim.endPositions = toCamera.transform.position;
            anim.startRotation = toCamera.transform.rotation;
            anim.endRotation = HomeTypeCore.Utility.LookAtRotation(toCamera.transform,
                Database.selectedObjects[0].container.transform.position);

            sendAnimManager.SendSigna(this, anim);
        }
    }

    protected override void TransformCamera(HomeTypeCore.InputFilter input)
    {
        if (input.mouseDragValue == (int)HomeTypeCore.MouseEvent.LeftButton)
        {
            // A left drag moves along the forward vector flattened to the ground by my and yaws
            // around world up by mx. Example: my 2, deltaTime 0.02 and moveSpeed 10 move 0.4
            // units.
            Vector3 cForward = camera.transform.forward;
            cForward.y = 0;
            camera.transform.position += cForward * input.my * input.deltaTime * Database.moveSpeed;
            camera.transform.RotateAroundLocal(Vector3.up, input.mx * input.deltaTime * Database.rotateSpeed);
        }
        else if (input.mouseDragValue == (int)HomeTypeCore.MouseEvent.RightButton)
        {
            // A right drag strafes along the flattened right vector by mx and pitches around the
            // right axis by -my.
            Vector3 cRight = camera.transform.right;
            cRight.y = 0;
            camera.transform.position += cRight * input.mx * input.deltaTime * Database.moveSpeed;
            camera.transform.RotateAroundLocal(camera.transform.right, -input.my * input.deltaTime * Database.rotateSpeed);
        }
        else if (input.mouseDragValue == (int)HomeTypeCore.MouseEvent.MiddleButton)
        {
            // A middle drag pans along world up and camera right without rotating.
            Vector3 translation = Vector3.up * input.my * input.deltaTime * Database.moveSpeed +
                camera.transform.right * input.mx * input.deltaTime * Database.moveSpeed;
            camera.transform.position += translation;
        }
    }

    protected override void SwithEditCamera()
    {
        sendViewSceneController.SendSigna(this, CameraName.CameraDesign);
    }

    protected override void CameraJump(HomeTypeCore.CameraName target)
    {
        if (Database.state.cameraName.ToString() != camera.name)
            return;
        if (target == CameraName.Empty)
        {
            sendViewSceneController.SendSigna(this, CameraName.CameraDesign);
        }
        else
        {
            sendViewSceneController.SendSigna(this, target);
        }
    }

    protected override void CameraScrollWheel(HomeTypeCore.InputFilter input)
    {
        float fieldOfView = camera.fieldOfView - input.scrollWheel * Database.scrollSpeed;
        fieldOfView = Mathf.Min(Database.fieldOfViewMax, Mathf.Max(Database.fieldOfViewMin, fieldOfView));
        camera.fieldOfView = fieldOfView;
    }

    protected override RaycastHit ClickHitCheck(HomeTypeCore.InputFilter input)
    {
        return Utility.HitCheck(input);
    }

    protected override int OverObjectCheck(HomeTypeCore.InputFilter input)
    {
        // CameraBase stores the index from IsSelected on mouse-down to block camera drags over a
        // selection.
        return SelectedObject.IsSelected(Utility.HitCheck(input), Database.selectedObjects);
    }
}
