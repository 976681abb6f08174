// Stand-in for ThirdPersonCharacter (Unity Sample Assets): moves and turns the character's transform from Move's input.
// No animator and no physics: the move vector (clamped to length 1) times moveSpeed is walked on the ground plane each
// call, and the character turns towards it, or towards lookPos when standing. crouch and jump are kept as state only.
using UnityEngine;

public class ThirdPersonCharacter : MonoBehaviour
{
    [SerializeField]
    float moveSpeed = 2.0f;            // metres per second at full input
    [SerializeField]
    float turnSpeed = 360.0f;          // degrees per second

    bool crouching;
    bool jumping;

    public void Move(Vector3 move, bool crouch, bool jump, Vector3 lookPos)
    {
        if (move.magnitude > 1) move.Normalize();
        move.y = 0;
        crouching = crouch;
        jumping = jump;

        float dt = Time.deltaTime;
        transform.position += move * moveSpeed * dt;

        //走动时朝向移动方向, 站立时朝向 lookPos
        Vector3 facing = move;
        if (facing.sqrMagnitude < 0.0001f)
        {
            facing = lookPos - transform.position;
            facing.y = 0;
        }
        if (facing.sqrMagnitude < 0.0001f) return;
        Quaternion target = Quaternion.LookRotation(facing);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, target, turnSpeed * dt);
    }
}
