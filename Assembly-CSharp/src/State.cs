/*
 * Holds the shared view mode, current and previous camera names, a busy flag and a camera list; a
 * named camera is found by matching its GameObject name to the enum's string form.
 */
using UnityEngine;

public class State {

	public ViewModeName curViewMode;

	public HomeTypeCore.CameraName cameraName;
	public HomeTypeCore.CameraName lastCameraName;

	public bool busy;

	// 选中物体的描边：是否开启，场景中最近一次按下的物体，鼠标是否在视图中按下
	public bool outlineLaunch;
	public object lastSceneInstanceMouseDownObject;
	public bool isMouseDownInView;

	public Camera[] cs;

	public Camera GetCurrentCamera()
	{
		if(GameObject.Find("CameraView")!=null){
			return GameObject.Find("CameraView").camera;
		}
		
		return null;
	}

	public Camera GetCurrentCamera(HomeTypeCore.CameraName name)
	{
		if(cs!=null){
			foreach(var one in cs){
				if(one.name==name.ToString()){
					return one;
				}
			}
		}

		return null;
	}

}
