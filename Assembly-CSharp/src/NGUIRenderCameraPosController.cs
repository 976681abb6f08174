/*
 * On click, switches the view to the render camera whose index is this object's name, parsed as an
 * integer.
 */
using UnityEngine;

public class NGUIRenderCameraPosController : MonoBehaviour
{
    private CameraViewController cameraViewController;
    private void Awake(){
        cameraViewController=(CameraViewController)FindObjectOfType(typeof(CameraViewController));
    }
    public void OnClick(){
		Debug.Log (name);
        int i=int.Parse(name);
        cameraViewController.ChangeCameraByRenderCamera(i);
    }
}
