/*
 * Turns a flat 3D outline, plus optional hole outlines, into triangle indices for a mesh. GetMesh
 * appends the holes after the outline and rotates all the points together so their plane lies in
 * XY. It scales them into Poly2Tri points and slices that list back into the outer polygon and its
 * holes using running offsets. Each triangle corner is found by its index in the scaled list,
 * which is also its index in the returned points. Failures are logged and trs is left null.
 */
using UnityEngine;
using System.Collections.Generic;

public class PolygonResult
{
    public Polygon del;
    public List<Vector3> clipvs;
    public List<Vector3> subvs;
    public List<List<Vector3>> subdivides;
    public List<List<Vector3>> clipvsAll;
}

public class UnityTriangulate
{
    /// <summary>
    /// Every coordinate is multiplied by this before triangulation, so 0.25 becomes 2500; the
    /// returned indices point at unscaled points, so the scale is never undone.
    /// </summary>
    static float scale = 10000;

    public static Poly2Tri.PolygonPoint ConvertToPolygonPoint(Vector3 v)
    {
        return new Poly2Tri.PolygonPoint(v.x * scale, v.y * scale);
    }

    public static List<Poly2Tri.PolygonPoint> ConvertToPolygonPoints(List<Vector3> vs)
    {
        List<Poly2Tri.PolygonPoint> tmp = new List<Poly2Tri.PolygonPoint>();
        foreach (Vector3 o in vs)
        {
            tmp.Add(ConvertToPolygonPoint(o));
        }
        return tmp;
    }


    public static List<Vector3> CombineHole(List<Vector3> vs, List<Vector3> hole)
    {
        List<Vector3> tmp = new List<Vector3>();
        tmp.AddRange(vs);
        if (hole != null)
        {
            tmp.AddRange(hole);
        }
        return tmp;
    }

    /// <summary>
    /// The order is the outline first, then each hole in list order; GetMesh slices the flattened
    /// points by these same offsets.
    /// </summary>
    public static List<Vector3> CombineHoles(List<Vector3> vs, List<List<Vector3>> holes)
    {
        List<Vector3> tmp = new List<Vector3>();
        tmp.AddRange(vs);
        if (holes != null && holes.Count > 0)
        {
            foreach (List<Vector3> hole in holes)
            {
                tmp.AddRange(hole);
            }
        }
        return tmp;
    }

    /// <summary>
    /// Needs at least four points. One rotation, taken from the first points, is applied to every
    /// point, so holes appended after the outline are flattened in the outline's plane.
    /// </summary>
    public static List<Vector3> ChangePlane(List<Vector3> vs)
    {
        {
            List<Vector3> ress = new List<Vector3>();
            Quaternion q, q2;
            // When the edge from point 0 to point 3 points exactly along -X, fixed rotations are
            // used instead of ones based on the normal.
            float dif = Vector3.Angle(vs[3] - vs[0], Vector3.right);
            if (dif != 180)
            {
                // Turning the normal to -Y and then 90 degrees about X leaves it on the Z axis, so
                // coplanar points share one Z and zeroing it keeps their shape.
                Vector3 n = (Vector3.Cross(vs[1] - vs[0], vs[2] - vs[1])).normalized;
                q = Quaternion.FromToRotation(n, -Vector3.up);
                q2 = Quaternion.AngleAxis(90, Vector3.right);
             }
            else
            {
                q = Quaternion.Euler(0, 0, dif);
                q2 = Quaternion.Euler(90, 0, 0);
                
            }
            for (int i = 0; i < vs.Count; i++)
            {
                Vector3 v = (q2 * (q * vs[i]));
                v.z = 0;
                ress.Add(v);
            }
            return ress;
        }
    }

    public static List<List<Vector3>> ChangePlanes(List<List<Vector3>> vss)
    {
        // Returns null, not an empty list, when the input is null or empty.
        if (vss == null || vss.Count == 0)
        {
            return null;
        }
        List<List<Vector3>> res = new List<List<Vector3>>();
        foreach (List<Vector3> vs in vss)
        {
            res.Add(ChangePlane(vs));
        }
        return res;
    }

    public static void Print(List<Poly2Tri.PolygonPoint> pp)
    {
        foreach (Poly2Tri.PolygonPoint p in pp)
        {
            Debug.LogError(p.X+","+p.Y);
        }
    }

    public static void Print(List<Poly2Tri.PolygonPoint> pp, string pre)
    {
        string res = string.Empty;
        foreach (Poly2Tri.PolygonPoint p in pp)
        {
            res += pre+ ".Add(new Vector3(" + p.Xf + "f," + p.Yf + "f," + 0 + "f));" + System.Environment.NewLine;
        }
        Debug.LogError(res);
    }

    public static void GetMesh(List<Vector3> vs, List<List<Vector3>> vs2s, out List<Vector3> meshvs, out int[] trs)
    {
        meshvs = CombineHoles(vs, vs2s);

        List<Vector3> meshvs0 = ChangePlane(meshvs);
        List<Poly2Tri.PolygonPoint> pp = ConvertToPolygonPoints(meshvs0);
        // The outline fills the first vs.Count slots. For example, an outline of 4 and holes of 3
        // and 5 points give hole slices 4–6 and 7–11.
        List<Poly2Tri.PolygonPoint> pp1 = pp.GetRange(0, vs.Count);
        Poly2Tri.Polygon del = new Poly2Tri.Polygon(pp1);

        List<List<Vector3>> holes = new List<List<Vector3>>();
        if (vs2s != null && vs2s.Count > 0)
        {
            int tmplen = vs.Count;
            foreach (List<Vector3> hole in vs2s)
            {
                List<Poly2Tri.PolygonPoint> pp2 = pp.GetRange(tmplen, hole.Count);
                
                Poly2Tri.Polygon pss2 = new Poly2Tri.Polygon(pp2);
                del.AddHole(pss2);
                tmplen += hole.Count;
            }
        }

        try
        {
            // An exception is only logged; the loop below still reads whatever triangles del
            // holds.
            Poly2Tri.P2T.Triangulate(del);
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
        
        List<int> results = new List<int>();
        try
        {
            
            foreach (Poly2Tri.DelaunayTriangle o in del.Triangles)
            {
                foreach (Poly2Tri.PolygonPoint p in o.Points)
                {
                    bool flag = false;
                    // Any corner not found in pp stops the method with trs null.
                    int index = pp.IndexOf(p);
                    if (index >= 0)
                    {
                        results.Add(index);
                        flag = true;
                    }
                    if (!flag)
                    {
                        Debug.LogError("Error!");
                        trs = null;
                        return;
                    }
                }
            }
            // Reversing the whole list flips each triangle's winding: [a,b,c,d,e,f] becomes
            // triangles (f,e,d) and (c,b,a).
            results.Reverse();
            trs = results.ToArray();
        }
        catch
        {
            Debug.LogError("Error!");
            trs = null;
        }
        return;
    }

    public static void GetMeshExtend(List<Vector3> vs, List<List<Vector3>> vs2s, out List<Vector3> meshvs, out int[] trs)
    {
        // Both outputs are always null, whatever the input.
        meshvs = null;
        trs = null;
        return;
    }
}
