/*
 * Turns touch input into movement and turning for a character driven by NetCharacterMotor.
 * TouchEvent maps a 2D delta to a move direction relative to the character's facing, and
 * TouchTargetEvent turns the character toward a world point.
 */
using UnityEngine;

[RequireComponent(typeof(NetCharacterMotor))]
[AddComponentMenu("NetCharacter/FPS Input Controller")]
public class NetFPSInputController : MonoBehaviour
{
    public GameObject sphere;
    private NetCharacterMotor motor;

    void Awake()
    {
        motor = GetComponent<NetCharacterMotor>();
    }

    public void TouchEvent(Vector3 delta)
    {

        // Screen x drives sideways movement and screen y drives forward movement.
        Vector3 directionVector = new Vector3(delta.x, 0, delta.y);
        Handler(directionVector);
    }

    public void SetTargetPos(Vector3 p)
    {
        target = p;
    }

    Vector3 target;
    public void TouchTargetEvent(Vector3 delta)
    {
        sphere.transform.position = delta;
        Debug.LogError("delta=" + delta);
        // The point is taken into the character's local space so the turn is relative. For
        // example, a point straight to its right gives (1,0,0) and a 90 degree yaw, so Rotate
        // turns the character a further 90 degrees right.
        Vector3 pos = transform.worldToLocalMatrix.MultiplyPoint(delta);
        pos.Normalize();
        Debug.LogError(pos.ToString("f4"));
        Quaternion Q = Quaternion.FromToRotation(Vector3.forward, pos);
        Debug.LogError(Q.eulerAngles);
        // Only the yaw is kept, so the character stays upright.
        Q = Quaternion.Euler(new Vector3(0, Q.eulerAngles.y, 0));
        transform.Rotate(new Vector3(0, Q.eulerAngles.y, 0));
    }

    void Update()
    {
    }

    void Update__()
    {
        // Get the input vector from kayboard or analog stick
        Vector3 directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        Handler(directionVector);
    }

    void Handler(Vector3 directionVector)
    {
        // Zero input skips the division by the length, which would be zero.
        if (directionVector != Vector3.zero)
        {
            // Get the length of the directon vector and then normalize it
            // Dividing by the length is cheaper than normalizing when we already have the length anyway
            float directionLength = directionVector.magnitude;
            // For example, an input of length 0.5 ends with length 0.25, and any length above 1 is
            // capped at 1 before squaring.
            directionVector = directionVector / directionLength;

            // Make sure the length is no bigger than 1
            directionLength = Mathf.Min(1, directionLength);

            // Make the input vector more sensitive towards the extremes and less sensitive in the middle
            // This makes it easier to control slow speeds when using analog sticks
            directionLength = directionLength * directionLength;

            // Multiply the normalized direction vector by the modified length
            directionVector = directionVector * directionLength;
        }

        // Apply the direction to the CharacterMotor
        motor.inputMoveDirection = transform.rotation * directionVector;

        // The jump flag is re-read from the Jump button on every call.
        motor.inputJump = Input.GetButton("Jump");

        Debug.LogError("????" + directionVector);
    }
}
