/*
 * Drag handle of a rotation slider: each drag step clamps it to a fixed horizontal track, snaps it
 * to 45-degree stops unless LeftShift is held, turns its x into an angle from -180 to 180 and
 * applies that angle to the first selected model. ReSet places the handle for a given angle, and
 * releasing passes the first selected object to SystemUndoModel.ModelTransform.
 */
using UnityEngine;
using System.Collections.Generic;
public class NGUIRotationScaleController : UIDragDropItem
{
	private float fixy;
	private float minX;
	private float maxX;
	private List<float> snapPoints;
	private float snapThreshold;
	private float rawX;
	private float a,b;
	private UILabel label;
	private NGUIObjectTransform nguiObjectTransform;
	private float localMinX = -187.4477f; // 对应的最小滑动距离的X坐标
	private float localMaxX = 190.011f; // 对用的最大滑动距离的X坐标
	void Awake()
	{
		fixy = transform.position.y;
		// The track ends are local offsets of the handle, turned into world x once at Awake.
		minX = transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMinX,0,0)).x; // 将本地坐标转换到世界坐标
		maxX = transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMaxX,0,0)).x; // 将本地坐标转换到世界坐标
		snapPoints= new List<float>();
		int segment = 8;
		// Eight equal stops start at minX, with maxX not among them; the snap threshold is an
		// eighth of the step.
		for(int i = 0 ; i < segment ; i++)
		{
			snapPoints.Add(Mathf.Lerp(minX,maxX,(float)i/(float)segment));
		}
		snapThreshold = (snapPoints[1] - snapPoints[0]) /8;
		// maxX maps to 180 and minX to -180, so the stops sit at -180, -135 and so on up to 135.
		a = 360f / (maxX - minX);
		b = 180f - a*maxX;
		label = GetComponentInChildren<UILabel>();
		nguiObjectTransform = (NGUIObjectTransform)FindObjectOfType(typeof(NGUIObjectTransform));
	}
	
	
	void OnEnable()
	{
		
	}
	
	protected override void OnDragDropMove (Vector3 delta)
	{
		float beforeX = transform.position.x;
		base.OnDragDropMove (delta);
		rawX = Mathf.Clamp(rawX + transform.position.x - beforeX, minX, maxX);
		Vector3 raw = transform.position;
		raw.x = rawX;
		transform.position = raw;
		HandleRotation(OnMove());
	}
	
	float OnMove()
	{
		Vector3 p = transform.position;
		p.y = fixy;
		p.x = Mathf.Clamp(p.x,minX,maxX);
		if(!Input.GetKey(KeyCode.LeftShift))
		{
			p.x = SnapX(p.x);
		}
		transform.position = p;
		float curRotationAngle = a*p.x+b;
		label.text = curRotationAngle.ToString("f0");
		return curRotationAngle;
	}

	void Update__()
	{
		Vector3 p = transform.position;
		p.y = fixy;
		p.x = Mathf.Clamp(p.x,minX,maxX);
		if(!Input.GetKey(KeyCode.LeftShift))
		{
			p.x = SnapX(p.x);
		}
		transform.position = p;
		float curRotationAngle = a*p.x+b;
		label.text = curRotationAngle.ToString("f0");
		HandleRotation(curRotationAngle);
	}
	
	float SnapX(float x)
	{
		foreach(float s in snapPoints)
		{
			if(Mathf.Abs(x-s)<snapThreshold)
				return s;
		}
		return x;
	}
	
	public void HandleRotation(float angle)
	{
		if(Database.selectedObjects!=null && Database.selectedObjects.Count > 0)
		{
			ModelData md = Database.selectedObjects[0].model.GetComponent<ModelData>();
			md.curRotationAngle = angle;
			Quaternion qt = Quaternion.AngleAxis(angle,Vector3.up);
			// The angle is applied to initRotation, not added to the current rotation, so repeated
			// moves don't accumulate.
			Database.selectedObjects[0].model.transform.localRotation = md.initRotation * qt;
			nguiObjectTransform.HandlerFollwRotation(qt,Database.selectedObjects[0].model.transform);
		}
	}
	
	public void ReSet(float angle)
	{
		// Inverse of the Awake mapping, e.g. 0 puts the handle mid-track; OnMove then clamps,
		// snaps and relabels but leaves the model unrotated.
		float posX = (angle - b) / a;
		Vector3 p = transform.position;
		p.x = posX;
		transform.position = p;
		OnMove();
	}
	void OnSelect(bool selected)
	{
	}
	
	protected override void OnDragDropStart ()
	{
		Debug.Log(transform.position);
		base.OnDragDropStart ();
		rawX = transform.position.x;
	}
	
	protected override void OnDragDropRelease (GameObject surface)
	{
		base.OnDragDropRelease (surface);
		if(Database.selectedObjects!=null && Database.selectedObjects.Count>0)
		{
			SystemUndoModel.ModelTransform(Database.selectedObjects[0]);
		}
	}
}
