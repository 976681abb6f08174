/*
 * The "select" and "move" buttons set the design mode. Update resets the panel once after the mode
 * changes to something else, and AgreeReset keeps that reset from repeating.
 */
using UnityEngine;
using HomeTypeCore;

public class SelectAndMovePanelController : PanelController
{
	protected override void HandleEvent()
	{
		this.AgreeReset = true;
		
		switch(this.curClick.name)
		{
		
			case "select":
				CameraDesignController.currentOperate = DesginOps.select;
				break;
			case "move":
			
				CameraDesignController.currentOperate = DesginOps.move;
				break;
		}
	}
	
	void Update()
	{
		if(AgreeReset && CameraDesignController.currentOperate != DesginOps.select && CameraDesignController.currentOperate != DesginOps.move)
		{
			AgreeReset = false;
			Reset();
		}
	}
}
