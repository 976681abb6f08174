// Stand-in for ThirdPersonUserControl (Unity Sample Assets, in the edited copy the program uses): drives the
// ThirdPersonCharacter on the same object from the Horizontal/Vertical axes relative to the camera set with SetCamera,
// and walks it over the following frames to a point given by MoveTo (tap to walk) until it is within stopDistance.
using UnityEngine;

[RequireComponent(typeof(ThirdPersonCharacter))]
public class ThirdPersonUserControl : MonoBehaviour
{
    [SerializeField]
    float stopDistance = 0.2f;

    ThirdPersonCharacter character;
    Transform cam;
    bool hasTarget;
    Vector3 target;

    void Start()
    {
        character = GetComponent<ThirdPersonCharacter>();
    }

    public void SetCamera(Transform camera)
    {
        cam = camera;
    }

    // screenPos is where the tap was; the walk needs only the world point.
    public void MoveTo(Vector3 worldPoint, Vector2 screenPos)
    {
        target = worldPoint;
        hasTarget = true;
    }

    void Update()
    {
        if (character == null) character = GetComponent<ThirdPersonCharacter>();
        if (character == null) return;

        float h = CrossPlatformInput.GetAxis("Horizontal");
        float v = CrossPlatformInput.GetAxis("Vertical");
        bool jump = CrossPlatformInput.GetButton("Jump");
        Vector3 move;
        if (h != 0 || v != 0)
        {
            //手动输入优先, 取消点击行走
            hasTarget = false;
            if (cam != null)
            {
                Vector3 camForward = Vector3.Scale(cam.forward, new Vector3(1, 0, 1)).normalized;
                move = v * camForward + h * cam.right;
            }
            else
            {
                move = v * Vector3.forward + h * Vector3.right;
            }
        }
        else if (hasTarget)
        {
            Vector3 toTarget = target - transform.position;
            toTarget.y = 0;
            if (toTarget.magnitude <= stopDistance)
            {
                hasTarget = false;
                move = Vector3.zero;
            }
            else
            {
                move = toTarget.normalized;
            }
        }
        else
        {
            move = Vector3.zero;
        }

        Vector3 lookPos = cam != null ? transform.position + cam.forward * 100 : transform.position + transform.forward * 100;
        character.Move(move, false, jump, lookPos);
    }
}
