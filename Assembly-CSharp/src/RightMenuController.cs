/*
 * Shows a right-click menu beside the mouse for the clicked collider and fills it with an editor
 * prefab that matches the collider. On OK it builds a semicolon-separated key=value command and
 * sends it through sendComm. PopRightMenu sets type and currentObj, and OnOK reads them, so a pop
 * must come before an OK. Adding ceiling tiles is a two-step exchange: first a BatchLoad of tiled
 * copies is sent, then, once CommScript raises CeilingTilingEvent, the original tile is queued in
 * Database.selectedObjects and deleted.
 */
using UnityEngine;
using HomeTypeCore;
using System;

public class RightMenuController : MonoBehaviour 
{
	/// <summary>
	/// Size of the sliced sprite, used to keep the whole menu inside the screen.
	/// </summary>
	private Vector2 menuSize;
	private Rect ScreenRect;
	private string windowTitle = string.Empty;
	private Rect titleRect;
	public SignalSends  sendComm;

	public enum PopType
	{
		Empty,
		ModifyFootLineHeight,
		Ceiling,
	}

	private GameObject currentObj;
	private GameObject content;

	void Awake()
	{	
		menuSize = GetComponent<tk2dSlicedSprite>().dimensions;
		ScreenRect = new Rect(0, 0, Screen.width, Screen.height);
	}

	private void OnGUI()
	{
		GUI.Label(titleRect, windowTitle);
	}

	private PopType type;
	public void PopRightMenu(Vector3 mousePosition,Collider collider)
	{
		Debug.Log(collider);

		// Colliders that match no menu kind return early and leave the menu unchanged.
		PopType newType = GetType(collider);

		if (newType == PopType.Empty)
			return;

		type = newType;
		currentObj = collider.gameObject;

		LoadFrefab(type);

		gameObject.SetActive (true);

		Vector3 pos = gameObject.transform.position;
		pos.x = mousePosition.x;
		pos.y = mousePosition.y;

		

		// GUI rects count y from the top, so y is flipped. With a screen width of 1024, a menu
		// width of 200 and a mouse x of 900, xMax is 1100, so the menu moves left to x 700.
		Rect rect = new Rect(pos.x,Screen.height-pos.y,menuSize.x,menuSize.y);
		if(ScreenRect.xMax-rect.xMax<0)
		{
			pos.x-=menuSize.x;
		}
		if(ScreenRect.yMax-rect.yMax<0)
		{
			// Screen y grows upward, so adding the height lifts a menu that would run off the
			// bottom.
			pos.y+=menuSize.y;
		}

		gameObject.transform.position = pos;
		// The title sits 10 pixels inside the menu's top-left corner, in GUI coordinates.
		titleRect = new Rect(pos.x + 10,Screen.height-pos.y + 10,100,30);

	}

	public PopType GetType(Collider collider)
	{
		PopType type = PopType.Empty;

		
		// Matches "wall_footLine" anywhere in the collider's name.
		if(collider.name.IndexOf ("wall_footLine") >= 0)
		{
			type = PopType.ModifyFootLineHeight;
			windowTitle  = "修改脚线高度";
		}
		else
		{
			try
			{
				ObjectData od = collider.transform.parent.GetComponent<ObjectData>();

				if(od != null)
				{
					if(od.lp.posFlag == "3")
					{
						type = PopType.Ceiling;
					}
				windowTitle = "平铺天花板";
				}
			}
			catch(Exception err)
			{
				// A collider with no parent throws on the parent lookup; the error is logged and
				// Empty is returned.
				Debug.Log(err);
			}
		}

		return type;
	}

	private void LoadFrefab(PopType type)
	{
		// Only one content child exists at a time; the old one is destroyed at once, before the
		// new prefab is created.
		if (content != null)
			DestroyImmediate(content);

		string prefabPath = string.Empty;
	
		if(type == PopType.ModifyFootLineHeight)
		{
			prefabPath = "Prefabs/ModifyFootHeight";
		}
		else if(type == PopType.Ceiling)
		{
			prefabPath = "Prefabs/TilingCeiling";
		}
		if (!string.IsNullOrEmpty(prefabPath ))
		{
			content = Instantiate(Resources.Load(prefabPath)) as GameObject;
			content.transform.parent = transform;
		}
	}

	public void OnClickTitle()
	{
		if (content != null)
			DestroyImmediate(content);
		
		gameObject.SetActive (false);
	}

	void OnOK()
	{
		if(currentObj == null)
			return;
		string sendMsg = string.Empty;

		if(type == PopType.ModifyFootLineHeight)
		{
			sendMsg = "command=modifyFootLine";
			sendMsg += ";url=_";
			sendMsg += ";mid=_";
			// The object is identified by its instance ID, its parent's name and its own name.
			sendMsg += ";objectId="+ currentObj.GetInstanceID();
			sendMsg += ";homeId="+ currentObj.transform.parent.name;
			sendMsg += ";wallName="+ currentObj.name;

			// The picker's Value is divided by 100 before it is sent.
			float height = content.GetComponent<ModifyFootHeight>().Value / 100;
			sendMsg += ";value="+height;
		}
		else if(type == PopType.Ceiling)
		{
			TilingCeiling.Type tType = content.GetComponent<TilingCeiling>().type;
			if(tType == TilingCeiling.Type.Add)
			{
				sendMsg = AddTiling();
			}
			else if( tType == TilingCeiling.Type.Delete)
			{
				sendMsg = DeleteTiling();
			}
		}

		sendComm.SendSigna(this,sendMsg);
	}

	private string AddTiling()
	{
		string sendMsg = string.Empty;
		
		GameObject preFace = null;
		GameObject preRoom = null;

		string adhere = currentObj.GetComponent<ModelData>().adhere;

		if(!string.IsNullOrEmpty(adhere))
		{
			// The adhere string locates the face and room that the tile sits on; if either is
			// missing, an empty message is returned.
			Utility.FindAdhereObjects(adhere,out preFace,out preRoom);
		}

		if(preFace != null && preRoom != null)
		{		
			Vector3 scale = Vector3.one;
			LoadParams lp = currentObj.transform.parent.GetComponent<ObjectData>().lp;
			
			// Fills the room's renderer bounds with tiles of the parent's unit size at the clicked
			// tile's height, all sharing one returned scale.
			Vector3[] positions = Utility.CalculateTiling(
				preRoom.renderer.bounds,
				( currentObj.transform.parent.GetComponent<ObjectData>().unitBounds),
				currentObj.transform.position.y,
				out scale);
			
			sendMsg = "command=BatchLoad;";
			
			foreach (Vector3 pos in positions)
			{
				// Each position becomes one content=(...) entry that reuses the clicked tile's
				// mid, url and rotation.
				sendMsg += "content=(mid="+lp.mid+
					";url="+lp.url+
						";adhere="+ currentObj.GetComponent<ModelData>().adhere+
						";position="+HomeTypeCore.Utility.Vector3ToString(pos,Database.floatPrecision)+
						";rotation="+lp.rotation+
						";scale="+HomeTypeCore.Utility.Vector3ToString (scale,Database.floatPrecision)+");";
			}
			Database.batchReturnInfo = "Ceiling_Tiling_Success_Batch";
			
			CommScript comm = FindObjectOfType(typeof(CommScript)) as CommScript;
			if(comm!=null)
			{
				// The delete of the original tile waits for this event.
				comm.CeilingTilingEvent += OnCeilingTilingComplete;
			}
		}
		return sendMsg;

	}

	void OnCeilingTilingComplete(object sender ,string info)
	{
		CommScript comm = FindObjectOfType(typeof(CommScript)) as CommScript;
		if(comm != null)
		{
			// Unsubscribing first makes the handler run once for each AddTiling.
			comm.CeilingTilingEvent -= OnCeilingTilingComplete;
		}

		SelectedObject new_SO = new SelectedObject();
		new_SO.container = currentObj.transform.parent.gameObject;
		new_SO.model = currentObj;
		new_SO.modeBounds = null;
		
		Database.selectedObjects.Add(new_SO);
		
		string sendMsg = "command=Delete;type=selected;";
		
		sendComm.SendSigna(this,sendMsg);
	}

	private string DeleteTiling()
	{
		string preAdhereName = currentObj.GetComponent<ModelData>().adhere;
		Transform parent = currentObj.transform.parent;

		// Every child with the same adhere, the clicked one included, is queued. Every child of
		// the parent is expected to carry a ModelData.
		foreach(Transform child in parent.transform)
		{
			if(child.GetComponent<ModelData>().adhere == preAdhereName)
			{
				SelectedObject new_SO = new SelectedObject();
				new_SO.container = parent.gameObject;
				new_SO.model = child.gameObject;
				new_SO.modeBounds = null;
				
				Database.selectedObjects.Add(new_SO);
			}
		}
		
		return "command=Delete;type=selected;speed=fast;";
	}
}
