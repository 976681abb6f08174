/*
 * Two toggles set the static CameraDesignController.currentOperate: a toggle turning on picks
 * Select if its name contains "Select", else Move. ChangeToggle switches a toggle on from code
 * only if it is off.
 */
using UnityEngine;
using HomeTypeCore;


public class NGUISelectAndMovePanelController : MonoBehaviour {

	public UIToggle selectToggle;
	public UIToggle moveToggle;
	
	public void OnChange(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		if(toggle.value)
		{
			string objName = obj.name;
			if(objName.IndexOf("Select") >= 0)
				CameraDesignController.currentOperate = DesginOps.Select;
			else
				CameraDesignController.currentOperate = DesginOps.Move;
		}
	}
	
	public void ChangeToggle(string target)
	{
		switch (target)
        {
	        case "Select":
				if(!selectToggle.value)
					selectToggle.value = true;
	            break;
	        case "Move":
				if(!moveToggle.value)
					moveToggle.value = true;
	            break;
        }
	}
}
