/*
 * Window picker. Clicking "windowN" selects default window N-1, switches the design mode to window
 * placement and builds curDWProperty from that entry. The clicked window's icon replaces the
 * previous mouse-follow icon. Update resets the panel once the mode leaves window placement.
 */
using UnityEngine;
using HomeTypeCore;


public class WindowPanelController : PanelController
{

	public GUITexture window;
	protected override void HandleEvent()
	{

		// "window1" gives index 0.
		int index = (int)Utility.ParseInt(this.curClick.name.Replace("window",string.Empty))-1;
		
		
		this.AgreeReset = true;
		
		CameraDesignController.currentOperate = DesginOps.window;

		CameraDesignController.curDWProperty = new DoorWindowProperty
		{
			
		width = Database.defaultWindows[index].width,
		height = Database.defaultWindows[index].height,
		rise = Database.defaultWindows[index].rise,
		mid = "edf" + Time.deltaTime,
		modelurl = Database.defaultWindows[index].url,
			maturls =Database.defaultWindows[index].maturls,
			iconMatResource = Database.defaultWindows[index].iconMatResource,
		mnames = Database.defaultWindows[index].mnames,
		animType = FurnitureAnimType.window,
		setLayer = LayerName.Door,
		ws = Database.defaultWindows[index].ws
		};
		
		
		if(CameraDesignController.mouseFollow != null)
		{
			// The previous mouse-follow icon is hidden before this one replaces it.
			CameraDesignController.mouseFollow.gameObject.SetActive(false);
			CameraDesignController.mouseFollow.pixelInset = new Rect(0, 0, CameraDesignController.mouseFollow.pixelInset.width, CameraDesignController.mouseFollow.pixelInset.height);
		}
		
		CameraDesignController.mouseFollow = window;
	}


	void Update()
	{
		if(AgreeReset && CameraDesignController.currentOperate != DesginOps.window)
		{
			AgreeReset = false;
			Reset();
		}
	}
}
