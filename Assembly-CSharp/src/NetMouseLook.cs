/*
 * Rotates this object from the mouse when not in touch mode, and from touch deltas otherwise;
 * there TouchEvent sets a target and LateUpdate eases toward it each frame. axes picks yaw only,
 * pitch only, or both, and pitch is always clamped between minimumY and maximumY.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Net Mouse Look")]
public class NetMouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    /// <summary>
    /// Accumulated pitch in degrees, shared by the mouse and touch paths.
    /// </summary>
    float rotationY = 0F;

    //触屏
    float targetYAngle;
    Vector3 targetYRotation;
    Vector3 curYRotation;
    Vector3 targetXRotation;
    Vector3 curXRotation;

    /// <summary>
    /// In MouseX mode the delta sets a yaw step that is applied every frame and decays. Otherwise
    /// it adjusts the clamped pitch target; for example, rotationY 55 plus 10 clamps to 60.
    /// </summary>
    public void TouchEvent(Vector3 delta)
    {
        if (axes == RotationAxes.MouseX)
        {
            targetYAngle = delta.x * sensitivityX;
            targetYRotation = new Vector3(0, delta.x * sensitivityX, 0);
            curYRotation = targetYRotation;
        }
        else
        {
            rotationY += delta.y * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
            targetXRotation = new Vector3(-rotationY, 0, 0);
        }
    }

    void Update()
    {
        if (Database.isTouch != "T" && Database.isTouch != "W")//不能触屏时更新视角
            Update__();
    }

    void Update__()
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            // Yaw is read back from the current rotation and offset, while pitch comes from the
            // stored rotationY so that it can be clamped.
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, 0, 0);
        }
    }

    void Start()
    {
        // Make the rigid body not change rotation
        if (rigidbody != null)
            rigidbody.freezeRotation = true;
    }

    void LateUpdate()
    {
        // Each frame the yaw step shrinks by a Time.deltaTime*2 fraction, about 3.3 percent at 60
        // fps. A swipe therefore turns fast, then slows, and snaps to zero once under 0.01.
        if (axes == RotationAxes.MouseX && curYRotation != Vector3.zero)
        {
            curYRotation = Vector3.Lerp(curYRotation, Vector3.zero, Time.deltaTime * 2);
            transform.Rotate(curYRotation);
            if (Vector3.Distance(curYRotation, Vector3.zero) < 0.01f)
            {
                curYRotation = Vector3.zero;
            }
        }
        else if (axes != RotationAxes.MouseX && curXRotation != targetXRotation)
        {
            curXRotation = Vector3.Lerp(curXRotation, targetXRotation, Time.deltaTime * 2);
            // In MouseY mode setting localEulerAngles replaces yaw and roll too, leaving only the
            // eased pitch; in MouseXAndY mode the current yaw is kept.
            transform.localEulerAngles = axes == RotationAxes.MouseY ? curXRotation : new Vector3(curXRotation.x, transform.localEulerAngles.y, 0);
            if (Vector3.Distance(curXRotation, targetXRotation) < 0.01f)
            {
                curXRotation = targetXRotation;
            }
        }
    }

    public void Turndirection(Vector3 rotationDelta)
    {
        // The step is only decayed and applied in LateUpdate when axes is MouseX.
        curYRotation = rotationDelta;
    }
}
