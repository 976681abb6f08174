/*
 * Derives three nested boxes from a house's bounds and answers terrain questions from them. The
 * flat base is 1.5 larger on each side, the tree zone 7 larger, and the whole terrain 8 larger.
 * Size and Position place the terrain, and GetRoomBase gives the base in alphamap cells. Placement
 * of trees, grass and the player only uses the ring inside the tree zone but outside the base.
 */
using UnityEngine;
using System;

public class PL_TerrainDraw
{
    private float stretchWidth = 8;
    private float stretchHeight = 8;
    private float roomWidth = 1.5f;
    private float roomHeight = 1.5f;
    private float treeWidth;
    private float treeHeight;

    private Bounds baseBounds;
    private Bounds terrainBounds;
    private Bounds treeBounds;
    
    /// <summary>
    /// Bounds.Expand grows the full size by the amount, so half goes on each side. For a 10×10
    /// room, the terrain is 26×26, the base 13×13 and the tree zone 24×24; y grows the same way.
    /// </summary>
    public PL_TerrainDraw(Bounds room)
    {
        treeWidth = stretchWidth - 1;
        treeHeight = stretchHeight - 1;

        terrainBounds = baseBounds = treeBounds = room;
        terrainBounds.Expand(stretchWidth * 2);
        baseBounds.Expand(roomWidth * 2);
        treeBounds.Expand(treeWidth * 2);
    }

    public Vector3 Size
    {
        get
        {
            return terrainBounds.size;
        }
    }

    /// <summary>
    /// Returns the terrain's minimum x/z corner, with y set slightly below zero.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            Vector3 p = Vector3.zero;
            p.x = terrainBounds.center.x - Size.x * 0.5f;
            p.y = -0.005f;
            p.z = terrainBounds.center.z - Size.z * 0.5f;
            return p;
        }
    }

    /// <summary>
    /// Returns the base rectangle as (x offset, y offset, width, height) in alphamap cells. With
    /// resolution 512 and terrain 26 against base 13, the scale is 19.69, giving (128, 128, 256,
    /// 256).
    /// </summary>
    public Vector4 GetRoomBase(int alphamapResolution)
    {
        Vector4 flatHouseBounds = new Vector4();
        float widthScale = alphamapResolution / terrainBounds.size.x;
        float heightScale = alphamapResolution / terrainBounds.size.z;
        flatHouseBounds.x = (terrainBounds.size.x - baseBounds.size.x) / 2;
        flatHouseBounds.y = (terrainBounds.size.z - baseBounds.size.z) / 2;
        flatHouseBounds.z = baseBounds.size.x;
        flatHouseBounds.w = baseBounds.size.z;
        flatHouseBounds.x *= widthScale;
        flatHouseBounds.y *= heightScale;
        flatHouseBounds.z *= widthScale;
        flatHouseBounds.w *= heightScale;
        return flatHouseBounds;
    }

    /// <summary>
    /// Makes up to 100 random tries in the tree zone, skipping points inside the base. A hit is
    /// returned as x/z fractions of the terrain from 0 to 1. Setting y to the base centre makes
    /// Contains depend on x and z only.
    /// </summary>
    public Vector3 TreePosition
    {
        get
        {
            Vector3 v = Vector3.zero;
            for (int i = 0; i < 100; i++)
            {
                v.x = UnityEngine.Random.Range(treeBounds.min.x, treeBounds.max.x);
                v.z = UnityEngine.Random.Range(treeBounds.min.z, treeBounds.max.z);
                v.y = baseBounds.center.y;
                if (!baseBounds.Contains(v))
                {
                    v.x = (v.x - terrainBounds.min.x) / terrainBounds.size.x;
                    v.z = (v.z - terrainBounds.min.z) / terrainBounds.size.z;
                    return v;
                }
            }
            return v;
        }
    }

    /// <summary>
    /// Uses the same sampling as TreePosition but returns world coordinates. If all 100 tries land
    /// in the base, the last sample is returned.
    /// </summary>
    public Vector3 PlayerPosition
    {
        get
        {
            Vector3 v = Vector3.zero;
            for (int i = 0; i < 100; i++)
            {
                v.x = UnityEngine.Random.Range(treeBounds.min.x, treeBounds.max.x);
                v.z = UnityEngine.Random.Range(treeBounds.min.z, treeBounds.max.z);
                v.y = baseBounds.center.y;
                if (!baseBounds.Contains(v))
                {
                    return v;
                }
            }
            return v;
        }
    }

    /// <summary>
    /// Divides the terrain area outside the base by 30 and rounds. For a 10×10 room: (676 − 169) /
    /// 30 = 16.9, giving 17 trees.
    /// </summary>
    public int TreeNumber
    {
        get
        {
            float sArea = terrainBounds.size.x * terrainBounds.size.z;
            float fArea = baseBounds.size.x * baseBounds.size.z;
            float area = sArea - fArea;
            return Mathf.RoundToInt(area / 30);
        }
    }

    /// <summary>
    /// Maps cell (x, y) of a width×height grid onto the terrain. It allows grass only inside the
    /// tree zone and outside the base.
    /// </summary>
    public bool AllowPutGrass(int x, int y, int width, int height)
    {
        float scaleX = (float)x / (float)width;
        float scaleY = (float)y / (float)height;
        Vector3 v;
        v = new Vector3();
        v.x = this.Size.x * scaleX + terrainBounds.min.x;
        v.z = this.Size.z * scaleY + terrainBounds.min.z;
        v.y = terrainBounds.center.y;
        if (treeBounds.Contains(v) && !baseBounds.Contains(v))
        {
            return true;
        }
        return false;
    }




}
