/*
 * Drag handle for one axis of a scale slider, chosen by type: the handle is clamped to a fixed
 * horizontal track, and its x maps linearly to a scale from 0.5 to 1.5. That value replaces the
 * same axis of the first selected model's localScale. Releasing passes that object to
 * SystemUndoModel.ModelTransform.
 */
using UnityEngine;

public class NGUIScaleScaleController : UIDragDropItem
{
	public ScaleType type = ScaleType.Empty;
	
	private float fixy;
	private float minX;
	private float maxX;
	private float localMinX = -188.1367f;
	private float localMaxX = 188.4875f;
	
	private float a,b;
	
	private UILabel label;
	
	private Vector3 locals;
	
	private NGUIObjectTransform nguiObjectTransform;
	
	public enum ScaleType
	{
		Empty,
		X,
		Y,
		Z
	}
	/// <summary>
	/// Inverse of the Awake mapping for the slider's own axis, e.g. scale 1.0 puts the handle
	/// mid-track. Unlike OnMove, it neither clamps nor changes the model, and type Empty leaves the
	/// handle and label as they are.
	/// </summary>
	public void ReSet(Vector3 scale)
	{
		float sx = (scale.x - b) / a;
		float sy = (scale.y - b) / a;
		float sz = (scale.z - b) / a;
		Vector3 p = transform.position;	
		switch (type)
        {
	        case ScaleType.X:
				p.x = sx;
				label.text = scale.x.ToString("f2");
	            break;
	        case ScaleType.Y:
				p.x = sy;
				label.text = scale.y.ToString("f2");
	            break;
	        case ScaleType.Z:
				p.x = sz;
				label.text = scale.z.ToString("f2");
	            break;
		}

		transform.position = p;	
	}
	
	void Awake()
	{
		fixy = transform.position.y;
		minX = transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMinX,0,0)).x;
		maxX = transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMaxX,0,0)).x;
		label = GetComponentInChildren<UILabel>();
		
		// Since a times the track width is 1, maxX maps to 1.5, minX to 0.5 and the middle to 1.0.
		a = 1/(maxX - minX);
		b = 1.5f - a*maxX;
		nguiObjectTransform = (NGUIObjectTransform)FindObjectOfType(typeof(NGUIObjectTransform));
	}
	
	void Update__()
	{
		Vector3 p = transform.position;
		
		p.y = fixy;
		p.x = Mathf.Clamp(p.x,minX,maxX);

		transform.position = p ;
	}		
	
	private void HandleScale(float scale)
	{
		if(Database.selectedObjects!=null && Database.selectedObjects.Count>0)
		{
			// Only the slider's axis is replaced; the other two keep the model's current values.
			locals = Database.selectedObjects[0].model.transform.localScale;
		
			switch (type)
	        {
		        case ScaleType.X:
					locals.x = scale;
		            break;
		        case ScaleType.Y:
					locals.y = scale;
		            break;
		        case ScaleType.Z:
					locals.z = scale;
		            break;
			}
			
			Database.selectedObjects[0].model.transform.localScale = locals;
			nguiObjectTransform.HandlerFollwScale(locals,Database.selectedObjects[0].model.transform);
		}
	}
	
	protected override void OnDragDropStart ()
	{
		base.OnDragDropStart ();
	}
	
	protected override void OnDragDropMove (Vector3 delta)
	{
		base.OnDragDropMove (delta);
		HandleScale(OnMove());
	}
	
	float OnMove()
	{
		Vector3 p = transform.position;
		p.y = fixy;
		p.x = Mathf.Clamp(p.x,minX,maxX);
		transform.position = p;
		float scaleRtation = a*transform.position.x + b;
		label.text = scaleRtation.ToString("f2");
		return scaleRtation;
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
