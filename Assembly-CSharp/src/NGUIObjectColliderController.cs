/*
 * Pushes a placed piece of furniture clear of inner walls after a drag. SetCollider adds a trigger
 * box sized to the object's bounds and a gravity-free rigidbody so trigger events fire; OnMouseUp
 * then starts collecting, OnTriggerStay gathers touching colliders whose names contain
 * "wall_inner", and Handler waits one physics step before moving the object. For each wall it adds
 * an offset away from the wall's foot point equal to the nearest footprint corner's distance plus
 * a small gap, sums these in the XZ plane, and finally removes the collider and rigidbody.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;

public class NGUIObjectColliderController : MonoBehaviour
{
	public Bounds bounds;
	/// <summary>
	/// Names matched by IsCollisionMask are ignored as walls.
	/// </summary>
	public string[] masks;
	
	private BoxCollider bc;
	private Rigidbody rb;

    private bool enabledTrigger;
    private CameraViewController cameraViewController;
    private NGUIObjectTransform nguiObjectTransform;
	
	/// <summary>
	/// Extra clearance added to each push away from a wall.
	/// </summary>
	private float gap = 0.001f;
	
	private List<Collider> stays;
	
	/// <summary>
	/// Trigger stays are recorded only between OnMouseUp and CancelCollider.
	/// </summary>
	bool mouseup;

    void Update()
    {
        if (stays != null)
        {
            Debug.Log(stays.Count);
        }
    }

    void Awake()
    {
        cameraViewController = (CameraViewController)GameObject.FindObjectOfType(typeof(CameraViewController));
        nguiObjectTransform = (NGUIObjectTransform)GameObject.FindObjectOfType(typeof(NGUIObjectTransform));
    }

    public void OnMouseUp()
    {
        // A fresh list is made on every release, so walls from an earlier drag never carry over.
        stays = new List<Collider>();
		mouseup = true;

        StartCoroutine(Handler());
    }
	
	/// <summary>
	/// Bounds are in local space, so the box follows the object's transform; any exception while
	/// adding is swallowed.
	/// </summary>
	public void SetCollider()
	{
		try
		{
			bc = gameObject.AddComponent<BoxCollider>();
	        bc.isTrigger = true;
	        bc.size = bounds.size;
	        bc.center = bounds.center;
	
	        rb = gameObject.AddComponent<Rigidbody>();
	        rb.useGravity = false;
	        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
		}
		catch{}
	}
	
	/// <summary>
	/// Resets Database.isSnaping and mouseup, so later trigger events are ignored and the null
	/// stays list is never touched.
	/// </summary>
	public void CancelCollider()
	{
		try
		{
			if (bc != null)
			{
				DestroyImmediate(bc);
			}
	        
			if (rb != null)
			{
				DestroyImmediate(rb);
			}
	
	        bc = null;
	        rb = null;
			
	        Database.isSnaping = false;
	
	        stays = null;
			
	        mouseup = false;
		}
		catch{}
	}
	
	/// <summary>
	/// Tests whether a mask string contains the other collider's name, e.g. mask "door,window"
	/// matches name "door".
	/// </summary>
	bool IsCollisionMask(string otherName)
	{
		foreach (string mask in masks)
		{
			if (mask.IndexOf(otherName) >= 0)
			{
				return true;
			}
		}
		
		return false;
	}
   
    void OnTriggerEnter(Collider other)
    {
    }
	
 	void OnTriggerStay(Collider other)
 	{		
		string name = other.name;
	
		if (mouseup == true && !IsCollisionMask(name))
		{
			// Each wall is counted once, however many physics steps it stays in contact.
			if (!stays.Contains(other) && name.IndexOf("wall_inner") >= 0)
			{
				stays.Add(other);	
			}
		}
		
	}

    private IEnumerator Handler()
    {
		// Waiting a fixed step lets OnTriggerStay fill stays before it is read.
		yield return new WaitForFixedUpdate();
		
		// Only an upright object is moved; a tilted one is left where it is.
		bool objectYAxis = this.transform.up == Vector3.up;
		Debug.Log(objectYAxis);
		
		if (stays.Count > 0 && objectYAxis)
        {
			List<Vector3[]> wallSegments = new List<Vector3[]>();
			
			foreach (Collider co in stays)
            {
				Debug.Log(co.name);
				Debug.Log(co.bounds);
				
				// Wall vertices 0 and 3 give the wall's base segment, stored in its x/y plane and
				// converted to XZ.
				Vector3 v0 = co.GetComponent<Model3DController>().wallVs[0];
				Vector3 v1 = co.GetComponent<Model3DController>().wallVs[3];
				
				v0 = ConvertPlaneToXZ(v0);
				v1 = ConvertPlaneToXZ(v1);
				
				wallSegments.Add(new Vector3[]{v0, v1});
            }
			
			// Vertices 4 to 7 of the world-space bounds are taken as the footprint and flattened
			// to y = 0.
			Vector3[] vs = Utility.GetBoundsVertices(bounds);
			vs = Utility.MatrixVertices(vs, this.transform.localToWorldMatrix);
			
			List<Vector3> bottom = new List<Vector3>();
            bottom.Add(vs[4]);
            bottom.Add(vs[5]);
            bottom.Add(vs[6]);
            bottom.Add(vs[7]);
			
			for (int i = 0; i < bottom.Count; i++)
			{
				Vector3 temV = bottom[i];
				temV.y = 0;
				bottom[i] = temV;
			}

            Vector3 position = this.transform.position;
            position.y = 0;
			
			List<Vector3> offsets = new List<Vector3>();
			
			foreach (Vector3[] s in wallSegments)
            {
                //得到家具最近最远和墙面的距离
				float min = Mathf.Infinity;   //inifinty意味着无穷
                float max = Mathf.NegativeInfinity;
				
                for (int i = 0; i < 4; i++)
                {
                    Vector3 b = bottom[i];
                    // min is the nearest footprint corner to the wall segment, e.g. corners at 0.2
                    // to 0.9 give min 0.2 and a push of 0.201.
                    float dis = GeometryLib.GetDistancePointToSegment(b, s[0], s[1]);
                    min = Mathf.Min(min, dis);
                    max = Mathf.Max(max, dis);
                }
			
				Vector3 pivotFoot = GeometryLib.GetFootpoint(position, s[0], s[1]);
                float pivotDis = GeometryLib.GetDistancePointToSegment(position, s[0], s[1]);
                // A pivot lying on the wall gives no direction, so that wall adds no offset.
                if (pivotDis > 0)
                {

                    Vector3 offset = Utility.MovePointAlongDir(position, (position - pivotFoot), Mathf.Abs(min) + gap);
                    // Only the displacement is kept, so offsets from several walls can be summed.
                    offset = offset - position;
                    offset.y = this.transform.position.y;

                    offsets.Add(offset);
                }
				
            }

            if (offsets.Count > 0)
            {
                Vector3 result = Vector3.zero;
				foreach (Vector3 v in offsets)
				{
					result = result + v;
				}

                // The push is kept horizontal, so the height never changes.
                result.y = 0;

                this.transform.position = this.transform.position + result;

                // Lets the transform UI follow the moved object.
                nguiObjectTransform.HandlerFollw();
            }
        }

	    // Runs whether or not anything moved, so the collider and rigidbody never outlive one
	    // release.
	    CancelCollider();

	}
	
	void OnTriggerExit(Collider other)
    {
        Debug.Log("Exit");
    }
	
	void OnCollisionEnter(Collision collision)
	{
		Debug.Log(collision);
	}
	
	/// <summary>
	/// Moves y into z and zeroes y, e.g. (2, 5, 0) becomes (2, 0, 5).
	/// </summary>
	private Vector3 ConvertPlaneToXZ(Vector3 v)
    {
        v.z = v.y;
        v.y = 0;
		
        return v;
    }
}
