/*
 * Handles input while the panorama view is shown: a left double-click leaves the panorama, and the
 * wheel changes the panorama camera's field of view. Start finds ViewRenderPivot and the camera on
 * its first child, and ReturnBack turns these off with their look components before telling the
 * shared NGUI controller to close its popup layer.
 */
using UnityEngine;

public class ViewPanoReture : MonoBehaviour { 

    float last = 0;

    GameObject viewRenderPivot;
    Camera viewRenderCamera;
    NGUICommUIController nguiCommUIController;

    float min = 40f;
    float max = 100f;

	// Use this for initialization
	void Start()
    {
	    viewRenderPivot = GameObject.Find("ViewRenderPivot").gameObject;
        viewRenderCamera = viewRenderPivot.transform.GetChild(0).camera;
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
    }
	
	// Update is called once per frame
	void Update()
    {
        Navigation();
	}

    void Navigation() {

        // last is updated on every press. Example: presses at 1.00 and 1.25 seconds are 0.25
        // apart, under 0.3, so the second one returns.
        if (Input.GetMouseButtonDown(0)) {
            if (Time.time - last < 0.3) {
                Debug.Log("Double *****************" + name);
                ReturnBack();
            }
            last = Time.time;
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // The wheel value is added here, so scrolling up widens the view. Example: 60 plus 0.1
            // times 5 gives 60.5, which is then clamped to 40 to 100.
            float fieldOfView = viewRenderCamera.fieldOfView + Input.GetAxis("Mouse ScrollWheel") * 5;
            viewRenderCamera.fieldOfView = Mathf.Min(max, Mathf.Max(min, fieldOfView));
        }
    }
    void TouchNavigation() { 
    
    }

    void ReturnBack() {
        viewRenderPivot.SetActive(false);
        viewRenderCamera.orthographic = false;
        // An isTouch of "T" or "W" selects the NetMouseLook components; any other value selects
        // SysMouseLook, and only that pair is disabled.
        if (Database.isTouch != "T" && Database.isTouch != "W")
        {
            viewRenderPivot.GetComponent<SysMouseLook>().enabled = false;
            viewRenderCamera.GetComponent<SysMouseLook>().enabled = false;
        }
        else 
        {
            viewRenderPivot.GetComponent<NetMouseLook>().enabled = false;
            viewRenderCamera.GetComponent<NetMouseLook>().enabled = false;
        }
        // Deactivating this object stops Update, so no more panorama input is handled until it is
        // activated again.
        this.gameObject.SetActive(false);
        nguiCommUIController.CancelPopLayer(null);
        nguiCommUIController.OnPanoReturnEvent();
    }

    void OnDisable()
    {
        Debug.Log("#########################@@@@@@@@@@@@@@@@@@@");
    }
}
