/*
 * Builds the ground around the house on a Unity Terrain, and triangulates 2D polygons. Set must be
 * called first: it creates the PL_TerrainDraw helper from the floor bounds. Every other
 * TerrainController method reads that helper for the terrain size, room area, tree count and
 * positions, grass rules and player start. Set then resizes and places the terrain, puts it on the
 * road layer, resets splat weights, trees and grass, paints the room area and plants trees, in
 * that order. Triangulator splits a simple polygon into triangles by ear clipping and returns
 * vertex indices.
 */
using System.Collections.Generic;
using UnityEngine;
///TerrainController this use to control the terren 
/// 
public class TerrainController : MonoBehaviour
{
    PL_TerrainDraw draw;
    Vector3 hoverCenter;
    public void Set(Vector3 hoverCenter, Bounds floorBounds, List<Vector3[]> allEntryDoors)
    {
        this.hoverCenter =hoverCenter;
        draw = new PL_TerrainDraw(floorBounds);
        Terrain t = GetComponent<Terrain>();
        TerrainData data = t.terrainData;
        data.size = draw.Size;
        t.transform.position = draw.Position;
        t.gameObject.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.HomeType_Road.ToString());//设置道路层
        //设置为白色
        ClearTerrain(data);
        //设置area
        SetRoomBase(data);
        //加载树木
        List<Vector3> pos = AddTrees(t, data);
        t.Flush();
    }
    //设置区域
    private void SetRoomBase(TerrainData data)
    {
        // Returns early when the terrain has no splat layers.
        if (data.alphamapLayers < 1)
        {
            return;
        }
        
        // The rectangle is packed as x = start column, y = start row, z = width and w = height, in
        // alphamap cells at the given resolution.
        Vector4 v = draw.GetRoomBase(data.alphamapResolution);
        int startX = (int)v.x;
        int startY = (int)v.y;
        int width = (int)v.z;
        int height = (int)v.w;
        float[, ,] maps = data.GetAlphamaps(startX, startY, width, height);

        for (int y = 0; y < width; y++)
        {
            for (int x = 0; x < height; x++)
            {
                // The room area gets full weight on the second texture and none on the first, so
                // the two weights still sum to 1.
                maps[x, y, 0] = 0;
                maps[x, y, 1] = 1;
            }
        }
        data.SetAlphamaps(startX, startY, maps);
    }

    private void ClearTerrain(TerrainData data)
    {
        float[, ,] maps = data.GetAlphamaps(0, 0, data.alphamapWidth, data.alphamapHeight);
        //设置白色
        for (int y = 0; y < data.alphamapHeight; y++)
        {
            for (int x = 0; x < data.alphamapWidth; x++)
            {
                // The first texture gets full weight everywhere.
                maps[x, y, 0] = 1;
                maps[x, y, 1] = 0;
            }
        }
        data.SetAlphamaps(0, 0, maps);
        //去掉树
        data.treeInstances = new TreeInstance[0];
        //去掉草
        int[,] dm = data.GetDetailLayer(0, 0, data.detailWidth, data.detailHeight, 0);
        for (int y = 0; y < data.detailHeight; y++)
        {
            for (int x = 0; x < data.detailWidth; x++)
            {
                dm[x, y] = 0;
            }
        }
        data.SetDetailLayer(0, 0, 0, dm);
    }

    public List<Vector3> AddTrees(Terrain t, TerrainData data)
    {
        TreePrototype[] prototypes = data.treePrototypes;
        // Returns null, not an empty list, when the terrain has no tree prototypes.
        if (prototypes.Length == 0)
        {
            return null;
        }
        List<Vector3> pos = new List<Vector3>();
        int treeNumber = draw.TreeNumber;

        for (int i = 0; i < treeNumber; i++)
        {
            // A random uniform scale between 0.2 and 0.5 is applied to both height and width, so
            // each tree keeps its proportions.
            float size = UnityEngine.Random.Range(0.2f, 0.5f);

            TreeInstance ti = new TreeInstance();
            ti.color = new Color(0.871f, 0.871f, 0.871f, 1);
            ti.heightScale = size;
            ti.widthScale = size;
            ti.lightmapColor = Color.white;

            // Every tree uses the first prototype, and its position is read from draw.TreePosition
            // once per tree. The returned list holds these positions in planting order.
            ti.prototypeIndex = 0;
            ti.position = draw.TreePosition;
            t.AddTreeInstance(ti);
            pos.Add(ti.position);
        }
        t.Flush();
        return pos;
    }

    public void AddGrass(Terrain t, TerrainData data, List<Vector3> pos)
    {
        Debug.LogError(data.detailResolution);
        Debug.LogError(data.detailWidth);
        // A 1 by 1 detail patch with density 6 is stamped at each position.
        int[, ] v = data.GetDetailLayer(0, 0, 1, 1,0);
        v[0, 0] = 6;

        foreach (Vector3 p in pos)
        {
            // Tree positions on a Terrain are normalized to 0..1, so they are scaled to detail
            // cells; for example, x = 0.5 with a detail width of 512 gives column 256.
            int g = Mathf.RoundToInt(p.x * data.detailWidth);
            int h = Mathf.RoundToInt(p.z * data.detailHeight);

            data.SetDetailLayer(g,h, 0, v);
        }
    }

    public void AddGrassBlock(Terrain t, TerrainData data)
    {
        // Rewrites the whole of detail layer 0: cells where draw allows grass get 1 and all others
        // get 0, so earlier grass outside allowed cells is removed.
        int[,] v = data.GetDetailLayer(0, 0,data.detailWidth,data.detailHeight ,0);
        
        for (int y = 0; y < data.detailHeight; y++)
        {
            for (int x = 0; x < data.detailWidth; x++)
            {
                if (draw.AllowPutGrass(x, y, data.detailWidth, data.detailHeight))
                {
                    v[y, x] = 1;
                }
                else
                {
                   
                    v[y, x] = 0;
                }

            }
        }
        data.SetDetailLayer(0,0,0,v);
    }

    public Vector3 GetPalyerPosition()
    {
        Vector3 v = draw.PlayerPosition;
        // The height is fixed at 1, whatever position draw gives.
        v.y = 1;
        return v;
    } 

    public float GetPlayerRotationAngle(Vector3 p)
    {
        // Gives the yaw that faces p toward the hover center, ignoring height, wrapped to
        // -180..180. Example: p at (10,0,0) and the center at the origin give dir (-10,0,0);
        // FromToRotation from forward gives yaw 270, which wraps to -90.
        Vector3 dir = hoverCenter - p;
        dir.y = 0;
        Quaternion y = Quaternion.FromToRotation(Vector3.forward,dir);
        float angle = NGUIMath.WrapAngle(y.eulerAngles.y);
        return angle;

    
    }
}
//===================================================================
public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector3[] points)
    {
        m_points = new List<Vector2>();
        foreach (Vector3 p in points)
        {
            // Only x and y are kept and z is dropped, so 3D points are triangulated in their XY
            // projection.
            m_points.Add(new Vector3(p.x, p.y));
        }

    }


    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }

    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
        int n = m_points.Count;

        // Fewer than three points give no triangles.
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // The sign of the area decides the winding. A positive area keeps the vertex order and
        // anything else reverses it, so clipping always runs on the orientation that Snip's
        // convexity test expects.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // This counter stops endless looping. After 2 * nv tries without finding an ear, the
        // triangles found so far are returned, which happens for self-intersecting or degenerate
        // input.
        int count = 2 * nv;
        for (int v = nv - 1; nv > 2; )
        {
            if ((count--) <= 0)
                return indices.ToArray();

            // u, v and w are three consecutive remaining vertices, wrapping to 0 past the end.
            int u = v;
            if (nv <= u)
                u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u, v, w, nv, V))
            {
                // When an ear is found, it is stored, the middle vertex v is removed by shifting
                // later entries left, and the guard is reset for the smaller polygon.
                int a, b, c, s, t;
                a = V[u];
                b = V[v];
                c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                s = v;
                for (t = v + 1; t < nv; t++)
                {
                    V[s] = V[t];
                    s++;
                }
                nv--;
                count = 2 * nv;
            }
        }

        // Reversing the whole list also flips each triangle's winding; for example, (3,0,1)
        // becomes (1,0,3).
        indices.Reverse();
        return indices.ToArray();
    }

    /// <summary>
    /// Uses the shoelace formula: half the sum of cross products of consecutive vertices, which is
    /// positive for counterclockwise order. Example: (0,0), (1,0), (1,1), (0,1) gives 1.
    /// </summary>
    private float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        int p1 = n - 1;
        int p2 = 0;
        while (p2 < n)
        {
            Vector2 pval = m_points[p1];
            Vector2 qval = m_points[p2];
            A += pval.x * qval.y - qval.x * pval.y;
            p1 = p2++;
        }
        return (A * 0.5f);
    }
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // The corner at B is rejected when the cross product of AB and AC is below Epsilon, that
        // is, when the corner turns the wrong way or the three points are collinear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        // The corner is also rejected when any other remaining vertex lies inside the triangle or
        // on its edge.
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        // P counts as inside when it lies to the left of, or on, all three edges of the
        // counterclockwise triangle ABC.
        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
