/*
 * Places this ground just below y = 0 under the hover centre, on the ground layer, and gives it a
 * texture and scale from a new drawer built from the floor bounds. The second Set also hands
 * entry-door outlines to the drawer before drawing. Awake must run first, because Set writes to
 * the material fetched there.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;
public class GroundController : MonoBehaviour
{
    private Texture2D texture;
    private Material mat;
    public PL_TextureDraw draw;
    void Awake()
    {
        mat = GetComponent<MeshRenderer>().material;
    }
    float offsetHeight=-0.001f;
    public  void Set(Vector3 hoverCenter, Bounds floorBounds)
    {
        transform.position = new Vector3(hoverCenter.x, offsetHeight, hoverCenter.z);
        gameObject.layer = LayerMask.NameToLayer(LayerName.ground.ToString()); ;
        draw = new PL_TextureDraw(floorBounds);
        mat.mainTexture = draw.Get();
         transform.localScale = draw.Scale;
    }
    public void Set(Vector3 hoverCenter, Bounds floorBounds, List<Vector3[]> allEntryDoors)
    {
        transform.position = new Vector3(hoverCenter.x, offsetHeight, hoverCenter.z);
        gameObject.layer = LayerMask.NameToLayer(LayerName.ground.ToString()); ;
        draw = new PL_TextureDraw(floorBounds);
        draw.allEntryDoors = allEntryDoors;
        mat.mainTexture = draw.Get();
        transform.localScale = draw.Scale;
    }

}
