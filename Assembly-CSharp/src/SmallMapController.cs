/*
 * Keeps an orthographic overhead camera centred over the layout and following the walking viewer,
 * and turns a map click into a ground point: the viewport point becomes a world point, a downward
 * ray finds the floor, and in trip view the walking controller is placed there.
 */
using UnityEngine;

public class SmallMapController : MonoBehaviour {

	public Transform firstCameraController;
	public Transform smallMap;
	public Camera uiCamera;

	/// <summary>
	/// Each zoom step moves orthographicSize by scaleRate, clamped between minSize and mixSize;
	/// e.g. at 19.9 ScaleSubtract gives 20.0, not 20.2.
	/// </summary>
	private float scaleRate=0.3f;
	private float mixSize=20.0f;
	private float minSize=0.2f;// 无法放的更小了
	
	float initHeight;

	void Awake(){
		CameraViewController cvc = GameObject.Find("CameraView").GetComponent<CameraViewController>();
		// This starting height is added to the floor hit point in Move, so the walker keeps the
		// same height above whichever floor is clicked.
		initHeight=firstCameraController.transform.position.y;
	}
	// Use this for initialization
	void Start () {
		
		camera.orthographic=true;
        camera.orthographicSize = 5.0f;
	}
	
	Bounds allRenderBounds;
	
	public void Reset(Bounds allRenderBounds)
	{
		this.allRenderBounds=allRenderBounds;
		Adjust();
	}
	
	public void Adjust()
	{
		camera.transform.position=new Vector3(allRenderBounds.center.x,100.0f,allRenderBounds.center.z);
		camera.transform.rotation=Quaternion.Euler(90.0f,0.0f,0.0f);
	}

	void ScaleSubtract(){
		
		var temp = camera.orthographicSize + scaleRate;
		
		camera.orthographicSize = Mathf.Max(minSize,Mathf.Min(mixSize,temp));
	}
	
	void ScaleAdd(){
		
		var temp = camera.orthographicSize - scaleRate;
		
		camera.orthographicSize = Mathf.Max(minSize,Mathf.Min(mixSize,temp));
	}

	public void Move(Vector2 clickPoint){
		
		var p = camera.ViewportToWorldPoint(clickPoint);

		camera.transform.position=p;
		
		var curPoint=GetCurHeight(p);
		
		// Vector3.zero from GetCurHeight means no floor was hit, so the click moves
		// only the map camera.
		if(curPoint!=Vector3.zero){
			
			if(Database.state.curViewMode==ViewModeName.TripView){
				
				curPoint.y+=initHeight;
				
				firstCameraController.position = curPoint;
				
				if(firstCameraController.GetComponent<NetFPSInputController>()!=null){
					firstCameraController.GetComponent<NetFPSInputController>().SetTargetPos(curPoint);
				}
			}
			else{
				Debug.LogError("here...");
			}
		}

	}
	
	Vector3 GetCurHeight(Vector3 clickPoint){
		
		Vector3 retVec = Vector3.zero;

		// Starting at y 1000 and casting straight down returns the first floor (the layer
		// PL_ModelDraw puts floors on) below that height at the clicked x and z.
		clickPoint.y=1000.0f;
		
		Ray ray=new Ray(clickPoint,-Vector3.up);      
		RaycastHit hit;
		int layerMash = 1 << LayerMask.NameToLayer(HomeTypeCore.LayerName.modelFaceLayer.ToString());
		if (Physics.Raycast(ray, out hit,float.PositiveInfinity,layerMash))
		{
			retVec=hit.point;
		}
		
		return retVec;
		
	}

	public Vector3 GetValidFirstPos(Bounds bounds){
		
		Vector3 retPoint = Vector3.zero;
		
		
		
		return retPoint;
	}
	
	/// <summary>
	/// Only x and z follow the walker; the map camera keeps its own height.
	/// </summary>
	void Update(){
		var temp = firstCameraController.position;
		temp.y=camera.transform.position.y;
		camera.transform.position=temp;
	}
}
