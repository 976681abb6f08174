/*
 * Walk-through camera: keys move the parent CharacterController over the floor at a fixed height,
 * and mouse motion turns and tilts the camera. Look input is read straight from Unity's Input
 * axes, not from the filtered input. The wheel zooms by field of view within Database limits, and
 * jumps pass to the scene controller unchanged.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraFirstController : CameraBase
{
    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;
    float rotationY = 0F;

    CharacterController character;
    RotationAxes axes;

    float sensitivityX;
    float sensitivityY;
		
	// Use this for initialization
	void Awake()
    {
        // The parent must carry a CharacterController, which Move uses for collisions.
        character = transform.parent.GetComponent<CharacterController>();
        axes = RotationAxes.MouseXAndY;
        sensitivityX = 15F;
        sensitivityY = 10F;
	}

    protected override void CharacterMove(HomeTypeCore.InputFilter input)
    {
        if (Database.state.cameraName.ToString() != camera.name)
            return;
        Vector3 offset = camera.transform.forward * input.moveV +
            camera.transform.right * input.moveH;
        // Dropping the vertical part keeps walking level; the vector is not rescaled, so looking
        // steeply up or down shortens each step.
        offset.y = 0;
        offset *= Database.stepSpeed;
        character.Move(offset);
        // Height is pinned to a fixed y after every move, so any vertical shift from Move is
        // discarded.
        character.transform.position = new Vector3(character.transform.position.x, 0.6600f, character.transform.position.z);
    }

    protected override void CharacterWatch(HomeTypeCore.InputFilter input)
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            // Yaw builds on the current angle, while pitch is tracked in rotationY and clamped.
            // Example: 55 plus 1 times 10 gives 65, which is clamped to 60; the value is negated
            // so that moving the mouse up tilts the view up.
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
            transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
        }
    }

    protected override void CameraJump(HomeTypeCore.CameraName target)
    {
        if (Database.state.cameraName.ToString() != camera.name)
            return;

         sendViewSceneController.SendSigna(this, target);
    }

    protected override void CameraScrollWheel(HomeTypeCore.InputFilter input)
    {
        // Scrolling up subtracts, which narrows the field of view and so zooms in; the result
        // stays within fieldOfViewMin and fieldOfViewMax.
        float fieldOfView = camera.fieldOfView - input.scrollWheel * Database.scrollSpeed;
        fieldOfView = Mathf.Min(Database.fieldOfViewMax, Mathf.Max(Database.fieldOfViewMin, fieldOfView));
        camera.fieldOfView = fieldOfView;
    }
}
