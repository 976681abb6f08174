/*
 * Top-down orthographic camera: a left drag pans across the ground plane relative to the camera's
 * heading, a right drag turns it and changes its orthographic size, and hit tests report selected
 * objects under the cursor. Jumps are refused while Database.HomeMD5List is empty, and a jump with
 * no target goes to the orbit camera.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraOrthoController : CameraBase
{
    private Vector3 from;
    private Vector3 to;

    void OnPostRender()
    {
        if (Database.state.cameraName.ToString() == camera.name)
        {
            DrawLine.Draw();
        }
    }

    protected override void TransformCamera(HomeTypeCore.InputFilter input)
    {
        if (input.mouseDragValue == (int)MouseEvent.LeftButton)
        {
            // (mx, 0, my) is rotated by yaw alone so panning follows screen directions at any
            // heading, and it is subtracted so the scene moves with the cursor.
            Vector3 translation = new Vector3(input.mx, 0, input.my) * input.deltaTime * Database.moveSpeed;
            Quaternion rotation = Quaternion.Euler(0, camera.transform.localRotation.eulerAngles.y, 0);
            translation = rotation * translation;
            camera.transform.position -= translation;

            from = camera.transform.position;
            to = translation;
        }
        else if (input.mouseDragValue == (int)MouseEvent.RightButton)
        {
            camera.transform.RotateAroundLocal(Vector3.up, input.mx * input.deltaTime * Database.rotateSpeed);
            // A positive my shrinks the view, and the size never drops below 0.01. Example: size 5
            // with my 6 gives 0.01.
            float size = Mathf.Max(0.01f, camera.orthographicSize - input.my);
            camera.orthographicSize = size;
        }
    }

    protected override void CameraJump(HomeTypeCore.CameraName target)
    {
        if (Database.state.cameraName.ToString() != camera.name)
            return;

        // With an empty list, Space and P or Escape do nothing in this view.
        if (Database.HomeMD5List.Count == 0)
        {
            return;
        }

        if (target == CameraName.Empty)
        {
            sendViewSceneController.SendSigna(this, CameraName.CameraAloneController);
        }
        else
        {
            sendViewSceneController.SendSigna(this, target);
        }
    }

    protected override RaycastHit ClickHitCheck(HomeTypeCore.InputFilter input)
    {
        return Utility.HitCheck(input);
    }

    protected override int OverObjectCheck(HomeTypeCore.InputFilter input)
    {
        return SelectedObject.IsSelected(Utility.HitCheck(input), Database.selectedObjects);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        from = Vector3.Lerp(from, to, Time.deltaTime * 3);
    }
}
