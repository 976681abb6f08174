/*
 * On mouse release over this object, raycasts from the assigned camera and passes the hit's
 * texture coordinate to the mini-map as a viewport point.
 */
using UnityEngine;

public class SmallMapEventter : MonoBehaviour {

	public Camera camera;
	
	SmallMapController smController;
	// Use this for initialization
	void Start () {
		smController=FindObjectOfType(typeof(SmallMapController)) as SmallMapController;
	}
	
	void OnMouseUp () {
		
		Ray cameraRay = camera.ScreenPointToRay(Input.mousePosition); 
		
		RaycastHit hit;
		
		if(Physics.Raycast(cameraRay,out hit)){
			
			smController.Move(hit.textureCoord);
		}
	}
}
