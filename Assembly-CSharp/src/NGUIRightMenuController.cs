/*
 * Shows a context menu for a clicked wall foot line or ceiling piece and turns the entered values
 * into command strings sent through sendComm. PopRightMenu stores the clicked object in
 * currentObj, mutes the UI_Mid UI camera and routes this camera to the RightPopUp layer;
 * OnClickTitle restores both. The submit handlers build commands from currentObj and close the
 * menu through DelayClose. Ceiling tiling takes two steps: a BatchLoad command, then a one-shot
 * CeilingTilingEvent handler that deletes the clicked piece.
 */
using UnityEngine;
using System.Collections;
using HomeTypeCore;

public class NGUIRightMenuController : MonoBehaviour
{
	public UICamera uiCamera;
	public Camera camera;
	public GameObject panelCeiling;
	public GameObject panelWallHeight;
	public SignalSends sendComm;
	public string windowTitle = string.Empty;
	public string currentWallHeight;
	
	private PopType type;
	private GameObject currentObj;
	private UICamera otherUICamera;
	public enum PopType
	{
		Empty,
		ModifyFootLineHeight,
		Ceiling
	}
	
	/// <summary>
	/// A collider name containing "wall_footLine" selects the foot-line panel; otherwise the
	/// parent's ObjectData decides whether the ceiling panel is shown, and a missing parent is only
	/// logged.
	/// </summary>
	public PopType GetType(Collider collider)
	{
		PopType rt = PopType.Empty;
		if(collider.name.IndexOf("wall_footLine")>=0)
		{
			rt = PopType.ModifyFootLineHeight;
			windowTitle = "修改脚线高度";
			NGUITools.SetActive(panelCeiling,false);
			NGUITools.SetActive(panelWallHeight,true);
		}
		else
		{
			try
			{
				ObjectData objectData = collider.transform.parent.GetComponent<ObjectData>();
				if(objectData != null)
				{
					rt = PopType.Ceiling;
					windowTitle = "平铺天花板";
					NGUITools.SetActive(panelCeiling,true);
					NGUITools.SetActive(panelWallHeight,false);
				}
			}
			catch(System.Exception e)
			{
				Debug.LogError(e);
			}
		}
		return rt;
	}
	
	void Start( ) {
		otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(LayerName.UI_Mid.ToString()));
	}
	
	public void PopRightMenu(Vector3 mousePosition,Collider collider)
	{
		type = GetType(collider);
		if(type==PopType.Empty)
			return;
		
		currentObj = collider.gameObject;
		Model3D model = Utility.FindModel3DWithName(currentObj.transform.parent.name);
		if(model != null)
		{
			// The foot height is shown times 100, e.g. 0.12 becomes "12"; OnSubmitWallHeight
			// divides by 100 again.
			currentWallHeight = (model.GetFootHeight(currentObj.name) * 100).ToString();
		}
		
		NGUITools.SetActive(this.gameObject,true);
		otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(LayerName.UI_Mid.ToString()));
		// A zero mask stops the UI_Mid camera from handling any event while the menu is open.
		otherUICamera.eventReceiverMask = 0;
		
		SetPopLayer(this.gameObject);
		SetPosition(mousePosition);
	}
	
	public void OnClickTitle()
	{
		NGUITools.SetActive(this.gameObject,false);
		otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(LayerName.UI_Mid.ToString()));
		otherUICamera.eventReceiverMask = 1 << LayerMask.NameToLayer(LayerName.UI_Mid.ToString());
		uiCamera.eventReceiverMask = 1 << LayerMask.NameToLayer(LayerName.UI_Max.ToString());
		
		Database.nguiEventIntercept = false;
	}
	
	private void SetPosition(Vector3 mouse)
	{
		Vector3 local = mouse;
		UIWidget widget = this.GetComponent<UIWidget>();
		Bounds bounds = widget.CalculateBounds() ;
		float w = bounds.extents.x * 2;
		float h = bounds.extents.y * 2;
		
		// Keeps the menu on screen: a click closer than the menu height to the bottom moves it up
		// by that height (height 120 at y 50 gives 170), and a click near the right edge moves it
		// left by its width.
		if(mouse.y < h )
			local.y += h;
		
		if(Screen.width - mouse.x < w)
			local.x -= w;
		
		Vector3 world = camera.ScreenToWorldPoint(local);
		transform.position = world;
	}
	
	public void OnSubmitWallHeight(string height)
	{
		float hValue;
		float.TryParse(height, out hValue);
		hValue /= 100;
		string commandStr = string.Empty;
		
		// Only heights above zero and below Database.defaultLayerHeight build a command, e.g. "35"
		// gives 0.35; otherwise an empty string is sent and the menu still closes.
		if(hValue > 0 && hValue < Database.defaultLayerHeight)
		{
			commandStr = "command=modifyFootLine";
			commandStr += ";url=_";
			commandStr += ";mid=_";
			commandStr = commandStr + ";objectId="+ currentObj.GetInstanceID().ToString();
			commandStr = commandStr + ";homeId="+ currentObj.transform.parent.name;
			commandStr = commandStr + ";wallName=" + currentObj.name;
			commandStr = commandStr + ";value=" + hValue;
		}
		
		sendComm.SendSigna(this,commandStr);
		StartCoroutine(DelayClose());
	}
	
	public void OnSubmitCeiling(bool t1,bool t2)
	{
		string commandStr = string.Empty;
		if(t1)
			commandStr = AddTiling() ;
		else if(t2)
			commandStr = DeleteTiling() ;
		
		sendComm.SendSigna(this, commandStr);
	}
	
	private IEnumerator DelayClose()
	{
		// The menu is hidden and the camera masks are restored two frames later, not inside the
		// current event.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		OnClickTitle();
	}

	private string AddTiling()
	{
		string commandStr = string.Empty;
		
		GameObject adhere = null;
		GameObject mirror = null;
		
		// Tiles are linked by a shared ModelData.adhere value; without one, or if
		// FindAdhereObjects finds no pair, an empty command is returned.
		string pre = currentObj.GetComponent<ModelData>().adhere;
		if(!string.IsNullOrEmpty(pre))
		{
			Utility.FindAdhereObjects(pre,out adhere,out mirror);
		}
		
		if(adhere!=null && mirror!=null)
		{
			Vector3 unitScales = Vector3.one;
			Bounds unitBounds = currentObj.transform.parent.GetComponent<ObjectData>().unitBounds;
			Bounds currentBounds = mirror.renderer.bounds;
			Bounds modelBounds = unitBounds;
			// Tile positions come from the mirror's renderer bounds and the stored unit bounds at
			// the clicked piece's height; the same call fills unitScales for every tile.
			Vector3[] points  = Utility.CalculateTiling(currentBounds,modelBounds,currentObj.transform.position.y,out unitScales);
			LoadParams param = currentObj.transform.parent.GetComponent<ObjectData>().lp;
			commandStr = "command=BatchLoad;";
			// One content=(...) block per point, e.g. three points give command=BatchLoad;
			// followed by three blocks.
			foreach(Vector3 v in points)
			{
				commandStr = commandStr + 
					"content=(mid="+param.mid + 
						";url="+param.url+
						";adhere="+currentObj.GetComponent<ModelData>().adhere+
						";position="+HomeTypeCore.Utility.Vector3ToString(v,Database.floatPrecision)+
						";rotation="+param.rotation+
						";scale="+HomeTypeCore.Utility.Vector3ToString(unitScales,Database.floatPrecision)+
						");";
			}
			Database.batchReturnInfo = "Ceiling_Tiling_Success_Batch";
			CommScript comScript = GameObject.FindObjectOfType(typeof(CommScript)) as CommScript;
			if(comScript != null)
			{
				comScript.CeilingTilingEvent += new CommScript.CeilingTilingEventHandler(OnCeilingTilingComplete);
			}
		}
		return commandStr;
		
	}
	
	private void OnCeilingTilingComplete(object sender , string info)
	{
		CommScript comScript = GameObject.FindObjectOfType(typeof(CommScript)) as CommScript;
		if(comScript != null)
		{
			// A new delegate with the same target and method equals the subscribed one, so this
			// removes it and the handler runs once per request.
			comScript.CeilingTilingEvent -= new CommScript.CeilingTilingEventHandler(OnCeilingTilingComplete);
		}
		SelectedObject so = new SelectedObject();
		so.container = currentObj.transform.parent.gameObject;
		so.model = currentObj;
		so.modeBounds = null;
		Database.selectedObjects.Add(so);
		string commandStr = "command=Delete;type=selected;";
		sendComm.SendSigna(this,commandStr);
		StartCoroutine(DelayClose());
	}
	
	private string DeleteTiling()
	{
		string pre = currentObj.GetComponent<ModelData>().adhere;
		Transform container = currentObj.transform.parent;
		foreach(Transform child in container.transform)
		{
			// Every sibling sharing the clicked piece's adhere value, the piece itself included,
			// is queued for the returned delete command.
			if(child.GetComponent<ModelData>().adhere == pre)
			{
				SelectedObject so = new SelectedObject();
				so.container = container.gameObject;
				so.model = child.gameObject;
				so.modeBounds = null;
				Database.selectedObjects.Add(so);
			}
		}
		// The coroutine pauses at its first yield, so OnSubmitCeiling still sends the returned
		// command before the menu closes.
		StartCoroutine(DelayClose());
		return  "command=Delete;type=selected;speed=fast;";
		
	}
	
	private IEnumerator SetLayer(GameObject obj , int layer)
	{
		yield return new WaitForEndOfFrame();
		NGUITools.SetLayer(obj, layer);
	}
	
	public void SetPopLayer(GameObject target)
	{
		int layerRightPop = LayerMask.NameToLayer(LayerName.RightPopUp.ToString()) ;
		uiCamera.eventReceiverMask = 1 << layerRightPop;
		NGUITools.SetActive(target,true);
		StartCoroutine(SetLayer(target,layerRightPop));
	}
	/// <summary>
	/// NGUI 事件屏蔽。
	/// </summary>
	/// <param name="shield">If set to <c>true</c> 屏蔽则设为true.否则设为false！ .</param>
	/// <param name="self">Self.</param>
	private void EventMask(bool shield,LayerName self,LayerName other)
	{
		// With shield set, only the other camera is muted; otherwise the other camera and uiCamera
		// get the same masks OnClickTitle sets.
		UICamera sCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(self.ToString()));
		UICamera oCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(other.ToString()));
		
		if(shield)
			oCamera.eventReceiverMask = 0;
		else
		{
			oCamera.eventReceiverMask = 1 << LayerMask.NameToLayer(LayerName.UI_Mid.ToString());
			uiCamera.eventReceiverMask = 1 << LayerMask.NameToLayer(LayerName.UI_Max.ToString());
		}
	}
}
