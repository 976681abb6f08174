/*
 * Orbits a camera around Database.aloneHoverCenter: a left drag picks a target point offset in the
 * camera's own plane, and LateUpdate eases toward it while keeping the current distance and facing
 * the centre. Scrolling moves along the view direction, which changes that distance. A middle
 * click returns to the camera named in Database.state.lastCameraName.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraAloneController : CameraBase
{
    private Vector3 from;
    private Vector3 to;
    private bool targetInitialized;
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
            from = transform.position;
            // The target lies opposite the drag in local x and y, scaled by 5, so dragging swings
            // the view around the centre.
            to = transform.localToWorldMatrix.MultiplyPoint(new Vector3(-input.mx, -input.my, 0f) * 5);
        }
        else if (input.scrollWheel != 0)
        {
            Debug.Log(input.scrollWheel);
            // The wheel is handled here only when there is no left drag in the same input.
            transform.Translate(Vector3.forward * input.scrollWheel, Space.Self);
        }
    }

    protected override void ReturnEditCamera()
    {
        sendViewSceneController.SendSigna(this, Database.state.lastCameraName);
    }

    protected override void CameraScrollWheel(HomeTypeCore.InputFilter input)
    {
        transform.Translate(Vector3.forward * input.scrollWheel, Space.Self);
    }

    protected override RaycastHit ClickHitCheck(HomeTypeCore.InputFilter input)
    {
        return Utility.HitCheck(input);
    }

    void LateUpdate()    
    {
        // Slerp by deltaTime covers part of the way each frame, and the result is pushed back onto
        // the sphere. Example: at distance 10, a slerped point 9.8 from the centre is scaled back
        // out to 10.
        if (!targetInitialized)
        {
            from = transform.position;
            to = transform.position;
            targetInitialized = true;
        }
        from = Vector3.Slerp(from, to, Time.deltaTime);

        var distance1 = Vector3.Distance(transform.position, Database.aloneHoverCenter);
        from = (from - Database.aloneHoverCenter).normalized;
        from.Scale(Vector3.one * distance1);
        from = from + Database.aloneHoverCenter;

        transform.position = from;
        transform.LookAt(Database.aloneHoverCenter);
    }
}
