/*
 * Turns a slider handle dragged sideways into an angle. Local x in the range ±limit maps linearly
 * to ±180 degrees. While LeftShift is up, the angle snaps to multiples of 45. Each drag shows the
 * angle on textMesh, sends it through signalSends and sets Database.rotating until the mouse is
 * released. The ReSet methods place the handle from an angle.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class RotationScaleController : MonoBehaviour 
{
	public SignalSends signalSends;
	public tk2dTextMesh textMesh;

	private	 Vector3 offset;
	private	Camera camera;
	private Transform parent;
	private Vector3 parentPosition;
	private Vector3 initPosition;
	/// <summary>
	/// 188 local units equal 180 degrees.
	/// </summary>
	private	float limit = 188;
	
	void Awake () 
	{
		camera = GameObject.Find ("CameraUI").camera;
		parentPosition = transform.parent.position;
		initPosition = transform.localPosition;
	}

	public void ReSet(float angle)
	{
		Vector3 pos = initPosition;
		// For example, 90 degrees gives x = 188 * 90 / 180 = 94.
		pos.x = limit * angle/180;
		transform.localPosition = pos;
		SetText(angle);
	}

	public void ReSet__(Quaternion q)
	{
		float angle = q.eulerAngles.y;

		// eulerAngles.y runs from 0 to 360, so 270 becomes -90 and gives x -94.
		if(angle > 180)
		{
			angle -= 360;
		}
		
		Vector3 pos = initPosition;
		pos.x = limit * angle/180;
		transform.localPosition = pos;
		
		SetText(angle);
	}

	void OnMouseDown()
	{
		Vector3 pos = camera.ScreenToWorldPoint(Input.mousePosition);		
		// Keeps the gap between the cursor and the handle so the handle does not jump under the
		// cursor.
		offset =transform.localPosition - pos;
	}

	void OnMouseDrag()
	{
		Database.rotating = true;
		Vector3 pos = camera.ScreenToWorldPoint(Input.mousePosition) + offset;

		pos.y = initPosition.y;
		pos.z = initPosition.z;
		pos.x = Mathf.Min(limit,Mathf.Max(-limit, pos.x)); 

		if (!Input.GetKey(KeyCode.LeftShift))
		{		
			pos.x = SnapX(pos.x);
		}

		transform.localPosition = pos;
		
		float angle = GetAngle(pos.x);
		
		SetText(angle);

		if(signalSends != null)
		{
			signalSends.SendSigna(this,angle);
		}
    }

	void OnMouseUp()
	{
		Database.rotating = false;
    }


	float SnapX(float x)
	{
		List<float> snapV = new List<float>();
		snapV.Add(0);
		snapV.Add(45);
		snapV.Add(-45);
		snapV.Add(90);
		snapV.Add(-90);
		snapV.Add(135);
		snapV.Add(-135);
		snapV.Add(180);
		snapV.Add(-180);

		foreach (float std in snapV)
		{
			// The first snap value within 10 degrees wins. For x 85, the angle is about 81.4,
			// which is within 10 of 90, so x becomes 94.
			if (Mathf.Abs((180/limit)*x - std) < 10)
			{
				x = limit *std/180;
				return x;
			}
		}
        return x;
    }
	
    float GetAngle(float x)
	{
        return 180/limit *x;
    }

	void SetText(float angle)
	{
		textMesh.text = angle.ToString("f2");
		textMesh.ForceBuild();
	}
}
