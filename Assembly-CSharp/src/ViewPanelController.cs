/*
 * Maps the clicked view button's name to a camera mode, hands it to the scene's
 * CameraViewController, and hides the panel.
 */
using UnityEngine;

public class ViewPanelController : PanelController {

	public override void Init ()
	{
        // Starts out as if buttons[1] had been clicked.
        OnClick(buttons[1]);
	}

	protected override void HandleEvent()
	{
        CameraViewController cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        if (cvc == null)
            return;
        ViewModeName viewMode = ViewModeName.Empty;
        if (curClick.name == "viewNormal") viewMode = ViewModeName.NormalView;
        else if (curClick.name == "viewTop") viewMode = ViewModeName.TopView;
        else if (curClick.name == "viewBird") viewMode = ViewModeName.BirdView;
        else if (curClick.name == "viewRoom") viewMode = ViewModeName.TripView;
        else if (curClick.name == "viewAlone")
        {
            // Alone view needs a selection. Without one, the previous mode is reused, and the top
            // or bird button is clicked again in its place.
            if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
                viewMode = ViewModeName.AloneView;
            else
            {
                viewMode = Database.lastViewModeName;
                if (Database.lastViewModeName == ViewModeName.TopView)
                    ClickButton("viewTop");
                else ClickButton("viewBird");
            }
            
        }
        // Unknown button names leave the mode as Empty, so nothing changes. Otherwise the mode is
        // remembered for the alone-view fallback, and toggling activeSelf on the active panel
        // hides it.
        if (viewMode != ViewModeName.Empty)
    	{
			Database.lastViewModeName = viewMode;
    	    cvc.CameraSwitch(viewMode);
    	    gameObject.SetActive(!(gameObject.activeSelf));
    	}
	}

}
