/*
 * Every frame, hides each exterior wall of non-post models whose stored normal faces the camera
 * and shows the rest, except in trip, third-person or net view or when wall hiding is off;
 * RecoverShow sets every wall's visibility at once.
 */
using UnityEngine;

public class ShowController : MonoBehaviour {

	CameraViewController cvc;
	Camera camera;

	void Start () {
	 	cvc = FindObjectOfType(typeof(CameraViewController)) as CameraViewController;  
		camera = cvc.gameObject.camera;
	}
	
	void Update () {
		if (Database.state.curViewMode == ViewModeName.TripView)
        {
			return;
		}
		
		if (Database.state.curViewMode == ViewModeName.ThirdView)
        {
			return;
		}
		
		if (Database.state.curViewMode == ViewModeName.NetView)
		{
			return;
		}
        
        if (Database.isNoHideOutWall)
        {
			return ;
		}
		
		foreach(Model3D model3D in cvc.model3ds){
			if(model3D.isPost){
				continue;
			}
			
			foreach(var one in model3D.outWallNormals){
				// A negative dot with the screen-centre ray means the wall faces the camera, e.g.
				// normal (0,0,1) against direction (0,0,-1) gives -1, so it is hidden.
				var cos = Vector3.Dot(one.Value,camera.ViewportPointToRay(Vector3.one*0.5f).direction.normalized);
				
				if(cos<0.0f){
					one.Key.SetActive(false);
					continue;
				}
				
				if(one.Key.name.IndexOf("hide")==-1){
					one.Key.SetActive(true);
				}
			}			
		}
		
	}
	
	public void RecoverShow()
    {
		RecoverShow(true);
	}

	public void RecoverShow(bool isShow)
	{
		foreach (Model3D model3D in cvc.model3ds)
		{
			foreach (var one in model3D.outWallNormals)
			{
				if (one.Key.name.IndexOf("hide") == -1)
				{
					one.Key.SetActive(isShow);
				}
			}
		}
    }
}
