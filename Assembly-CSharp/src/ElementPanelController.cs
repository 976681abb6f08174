/*
 * Picker of the plan's doors, stairs, posts, labels and template rooms, as WindowPanelController is
 * for windows. Clicking "doorN", "stairsN" or "postN" builds curDWProperty from default door, stairs
 * or post N-1, "labelN" picks label text N-1, and a template's button, named after its template
 * ("Home11" ... "Home33"), picks that room. The design mode then switches to the panel's mode, and
 * Update resets the panel once the mode leaves it.
 */
using UnityEngine;
using HomeTypeCore;


public class ElementPanelController : PanelController
{
	/// <summary>
	/// 本面板的放置模式: CreateDoorWidth, CreateStairs, CreatePost, CreateLabel 或 AddTempletHome
	/// </summary>
	public DesginOps mode;

	protected override void HandleEvent()
	{
		this.AgreeReset = true;

		CameraDesignController.currentOperate = mode;

		if (mode == DesginOps.AddTempletHome)
		{
			CameraDesignController.curHomeName = this.curClick.name;
		}
		else if (mode == DesginOps.CreateLabel)
		{
			// The label's id is the index of its text in Database.labelTexts.
			CameraDesignController.curDWProperty = new DoorWindowProperty { mid = Index("label").ToString() };
		}
		else if (mode == DesginOps.CreateDoorWidth)
		{
			DefaultDoorAndWindowData door = Database.defaultDoors[Index("door")];
			CameraDesignController.curDWProperty = new DoorWindowProperty
			{
			width = door.width,
			height = door.height,
			rise = door.rise,
			mid = "abc" + Time.deltaTime,
			modelurl = door.url,
			maturls = door.maturls,
			iconMatResource = door.iconMatResource,
			mnames = door.mnames,
			animType = FurnitureAnimType.startClose,
			setLayer = LayerName.Door,
			dirction = door.dirction,
			ws = door.ws
			};
		}
		else if (mode == DesginOps.CreateStairs)
		{
			// The step, base and end parts, drawn as a step's width by its length.
			DefaultDoorAndWindowData stairs = Database.defaultStairs[Index("stairs")];
			CameraDesignController.curDWProperty = new DoorWindowProperty
			{
			mid = "step" + Time.deltaTime, width = stairs.width, height = stairs.height, length = stairs.length, rise = stairs.rise, modelurl = stairs.url,
			mid2 = "base" + Time.deltaTime, width2 = stairs.width2, height2 = stairs.height2, length2 = stairs.length2, rise2 = stairs.rise2, modelurl2 = stairs.url2,
			mid3 = "fence" + Time.deltaTime, width3 = stairs.width3, height3 = stairs.height3, length3 = stairs.length3, rise3 = stairs.rise3, modelurl3 = stairs.url3,
			iconMatResource = stairs.iconMatResource,
			stairsType = stairs.stairsType,
			roatateAngle = stairs.roatateAngle,
			holeRadius = stairs.holeRadius,
			drawRect = new Rect(0, 0, stairs.width, stairs.length)
			};
		}
		else if (mode == DesginOps.CreatePost)
		{
			DefaultDoorAndWindowData post = Database.defaultPost[Index("post")];
			CameraDesignController.curDWProperty = new DoorWindowProperty
			{
			width = post.width,
			height = post.height,
			length = post.length,
			rise = post.rise,
			radius = post.radius,
			modelurl = post.url,
			iconMatResource = post.iconMatResource,
			postType = post.postType,
			drawRect = new Rect(0, 0, post.width, post.length)
			};
		}
	}

	/// <summary>
	/// "door1" gives index 0.
	/// </summary>
	int Index(string prefix)
	{
		return (int)Utility.ParseInt(this.curClick.name.Replace(prefix, string.Empty)) - 1;
	}

	void Update()
	{
		if(AgreeReset && CameraDesignController.currentOperate != mode)
		{
			AgreeReset = false;
			Reset();
		}
	}
}
