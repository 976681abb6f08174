/*
 * Turns the object with the mouse: combined mode sets yaw and clamped pitch directly in Update,
 * while single-axis modes store a target rotation in Update that LateUpdate eases toward and
 * applies.
 */
using UnityEngine;

public class SysMouseLook : MonoBehaviour {
	public enum RotationAxes {MouseXAndY = 0, MouseX = 1, MouseY = 2}
	
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;

	public float minimumX = -360f;
	public float maximumX = 360f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	
	float rotationY = 0F;

	private float targetYAngle; //Y轴角度缓冲
    private Vector3 targetYRotation;  //世界Y轴角度缓冲【会造成抖动】
	private Vector3 curYRotation;
 
    private Vector3 targetXRotation;  //相对自己引用Y轴角度缓冲
	private Vector3 curXRotation;


	void Update ()
	{
		
		if (axes == RotationAxes.MouseXAndY)
		{
			// Yaw builds on the current local angle, while pitch accumulates in rotationY and is
			// clamped to minimumY..maximumY, e.g. 55 plus a 10-degree step stays at 60.
			float rotationX = transform.localEulerAngles.y + Input.GetAxis ("Mouse X") * sensitivityX;
			
			rotationY += Input.GetAxis ("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			transform.localEulerAngles = new Vector3 (-rotationY, rotationX, 0);
          
           
		}
		else if (axes == RotationAxes.MouseX)
		{
			targetYAngle= Input.GetAxis ("Mouse X") * sensitivityX;

			targetYRotation = new Vector3(0, Input.GetAxis ("Mouse X") * sensitivityX, 0);
		}
		else
		{
			rotationY += Input.GetAxis ("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			targetXRotation= new Vector3(-Input.GetAxis ("Mouse Y") * sensitivityY, 0, 0);
			targetXRotation= new Vector3(-rotationY, 0, 0);
		}


	}

	void Start ()
	{
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}





	void LateUpdate(){
		if (axes == RotationAxes.MouseX)
		{
			curYRotation=Vector3.Lerp(curYRotation,targetYRotation, Time.deltaTime);//缓冲X距离
			// Rotate adds the eased amount every frame, so the object keeps turning until
			// curYRotation decays back toward zero.
			this.transform.Rotate(curYRotation);
		}
		else if (axes == RotationAxes.MouseY)
		{
			curXRotation=Vector3.Lerp(curXRotation,targetXRotation, Time.deltaTime);//缓冲X距离
			// Pitch is assigned as absolute local angles, replacing any yaw on this transform.
			this.transform.localEulerAngles=curXRotation;
		}
	}




}
