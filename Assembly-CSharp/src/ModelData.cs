/*
 * Holds a placed model's initial transform, current rotation angle, and attachment, hole, layer
 * and load settings; it has no logic.
 */
using UnityEngine;
using HomeTypeCore;

public class ModelData : MonoBehaviour
{
	public Quaternion initRotation;
	public float curRotationAngle;
	public string adhere;
	public HoleType holeType;
	public string lpmd5;
	public string netmd5;
	public int atBuildLayer;
	public Vector3 initPosition;
	public Vector3 initScale;
	public LoadParams lp;
}
