// Stand-in for NetCharacterMotor (a CharacterMotor of the Unity Standard Assets, renamed): moves the object each frame
// along inputMoveDirection at maxSpeed, through its CharacterController when it has one, else by the transform.
// No gravity and no jumping: inputJump is kept as state only.
using UnityEngine;

public class NetCharacterMotor : MonoBehaviour
{
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump = false;

    [SerializeField]
    float maxSpeed = 3.0f;

    void Update()
    {
        Vector3 dir = inputMoveDirection;
        if (dir.magnitude > 1) dir.Normalize();
        Vector3 step = dir * maxSpeed * Time.deltaTime;
        if (step == Vector3.zero) return;
        CharacterController controller = GetComponent<CharacterController>();
        if (controller != null) controller.Move(step);
        else transform.position += step;
    }
}
