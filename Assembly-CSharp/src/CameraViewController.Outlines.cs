/*
 * The second part of CameraViewController: the main Update refreshes the selection outline through
 * UpdateOutline each frame, and SHOW_LIMIT_AREA toggles a blue outline around the limit area.
 * SHOW_LIMIT_AREA sets showLimit, which GetState saves under limitArea and SetState passes back
 * through SHOW_LIMIT_AREA.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public partial class CameraViewController
{
	private Outline outLimit;
	private int showLimit;
	public GameObject limitPoints;
	
	private void UpdateOutline()
	{
		// Runs only while something is selected. The flag is true when outlines are launched and
		// no scene object is being pressed in the view.
		if(Database.selectedObjects.Count > 0)
			BootstrapOutline(Database.state.outlineLaunch && (Database.state.lastSceneInstanceMouseDownObject == null || Database.state.isMouseDownInView == false));
	}
	
	/// <summary>
	/// 选中物体描边：shows or hides an Outline on each selected model, adding one where needed.
	/// </summary>
	private void BootstrapOutline(bool show)
	{
		foreach (SelectedObject so in Database.selectedObjects)
		{
			if (so == null || so.model == null)
				continue;
			Outline outline = so.model.GetComponent<Outline>();
			if (outline == null && show)
				outline = so.model.AddComponent<Outline>();
			if (outline != null)
				outline.enabled = show;
		}
	}

	public void SHOW_LIMIT_AREA(object obj)
	{
		SHOW_LIMIT_AREA(obj, false);
	}
	public void SHOW_LIMIT_AREA(object obj, bool Admin)
	{
		if(!Utility.ActionPermit(Admin, obj, CameraName.MainCamera))
			return;
		
		Dictionary<string, List<string>> p = obj as Dictionary<string, List<string>>;
		if(p == null || !p.ContainsKey("show"))  return;
		
		// Only the first show value is read, and a non-numeric value makes Convert throw. Any
		// value above 0 shows the outline.
		showLimit = Convert.ToInt32(p["show"][0].ToString());
		
		// On the first call only, gestures on the limit points are turned off before the outline
		// component is added.
		if(outLimit == null)
		{
			foreach(Transform t in limitPoints.transform)
			{
			 	TouchScript.Gestures.Gesture gesture = t.GetComponent<TouchScript.Gestures.Gesture>();
				if(gesture!=null)
					gesture.enabled = false;
			}
			int li = LayerMask.NameToLayer(LayerName.Ignore_Raycast.ToString());
			foreach(Transform t in transform.FindChild("_limitArea").transform)  t.gameObject.layer = li;//移除区域边框鼠标响应,避免干扰面拾取
			foreach(Transform t in transform.GetChild(1).FindChild("_EdgeCollider").transform)  t.gameObject.layer = li;

			outLimit = limitPoints.AddComponent<Outline>();
			outLimit.color = OutlineColor.Blue_Color;
		}
		outLimit.enabled = showLimit > 0;
		
		UpdateOutline();
	}

	public Dictionary<string, object> GetState()
	{
		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("limitArea", showLimit);
		return p;
	}

	public void SetState(Dictionary<string, object> state)
	{
		// Goes through the non-admin overload, so the permission check applies. A missing
		// limitArea key throws.
		SHOW_LIMIT_AREA(Utility.ParseKeyValueList("show", state["limitArea"].ToString()));
	}

	public GameObject GetModelPartWithAreaID (int areaId)
	{
		return HomeTypeCore.Utility.FindWithID("_modelPart" + areaId);
	}
}
