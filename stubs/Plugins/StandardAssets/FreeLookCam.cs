// Stand-in for FreeLookCam (Unity Sample Assets, in the edited copy the program uses): the third-person camera rig.
// The rig turns about Y (look angle) and its pivot, the first child, tilts about X. SetInitRotation sets the look angle;
// TouchHandleRotationMovement turns by a touch drag given in normalized screen units (a full-width drag = turnSpeed degrees).
using UnityEngine;

public class FreeLookCam : MonoBehaviour
{
    [SerializeField]
    float turnSpeed = 180.0f;
    [SerializeField]
    float tiltMax = 75.0f;
    [SerializeField]
    float tiltMin = 45.0f;

    float lookAngle;
    float tiltAngle;

    Transform Pivot
    {
        get { return transform.childCount > 0 ? transform.GetChild(0) : null; }
    }

    public void SetInitRotation(float yaw)
    {
        lookAngle = yaw;
        Apply();
    }

    public void TouchHandleRotationMovement(float x, float y)
    {
        lookAngle += x * turnSpeed;
        tiltAngle -= y * turnSpeed;
        tiltAngle = Mathf.Clamp(tiltAngle, -tiltMin, tiltMax);
        Apply();
    }

    void Apply()
    {
        transform.localRotation = Quaternion.Euler(0f, lookAngle, 0f);
        Transform pivot = Pivot;
        if (pivot != null) pivot.localRotation = Quaternion.Euler(tiltAngle, 0f, 0f);
    }
}
