using UnityEngine;
[RequireComponent(typeof (ThirdPersonCharacter))]
public class ThirdPersonUserControlRemove : MonoBehaviour
{
    public bool walkByDefault = false;                  // toggle for walking state
    public bool lookInCameraDirection = true;
    private Vector3 lookPos;
    private ThirdPersonCharacter character;             // A reference to the ThirdPersonCharacter on the object
    private Transform cam;                              // A reference to the main camera in the scenes transform
    private Vector3 camForward;             // The current forward direction of the camera
    private Vector3 move;                   // the world-relative desired move direction, calculated from the camForward and user input.
    void Start()
    {
        // get the transform of the main camera
        if (Camera.main != null)
        {
            cam = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning(
                           "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
            // we use world-relative controls in this case, which may not be what the user wants, but hey, we warned them!
        }

        // get the third person character ( this should never be null due to require component )
        character = GetComponent<ThirdPersonCharacter>();
    }
    void FixedUpdate()
    {
        if (Database.activDatas != null)
        {
            character.Move(Database.activDatas.move, Database.activDatas.crouch, Database.activDatas.jump, Database.activDatas.lookPos);
        }
    }
    void FixedUpdate__()
    {
        // read inputs
        bool crouch = Input.GetKey(KeyCode.C);
        bool jump = CrossPlatformInput.GetButton("Jump");
        float h = CrossPlatformInput.GetAxis("Horizontal");
        float v = CrossPlatformInput.GetAxis("Vertical");

        

        // calculate move direction to pass to character
        if (cam != null)
        {
            // calculate camera relative direction to move:
            camForward = Vector3.Scale(cam.forward, new Vector3(1, 0, 1)).normalized;
            move = v*camForward + h*cam.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            move = v*Vector3.forward + h*Vector3.right;
        }
        if (move.magnitude > 1f) move.Normalize();

        // walk speed multiplier
        bool walkToggle = Input.GetKey(KeyCode.LeftShift);
        // the player will walk by default, holding shift will cause them to run, this can be toggled by the walkByDefault public property
        float walkMultiplier = walkByDefault ? walkToggle ? 1f : 0.5f : walkToggle ? 0.5f : 1f;
        move *= walkMultiplier;

        //关注位置
        lookPos = lookInCameraDirection && cam != null ? transform.position + cam.forward * 100 : transform.position + transform.forward * 100;
          
        // pass all parameters to the character control script

        Database.activDatas = new ActivDatas(move, crouch, jump, lookPos);

        character.Move(move, crouch, jump, lookPos);
    }
	
}
