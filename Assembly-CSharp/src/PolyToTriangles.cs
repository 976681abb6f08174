/*
 * Triangulates a flat outline with holes using Poly2Tri, reading only the x and y of each Vector3.
 * Triangulate returns the triangle corners as a flat vertex list. TriangulateIndex maps each
 * corner back to its position in the outline followed by each hole in turn, the same order
 * CombineHoles builds, and reverses the result. Both return null when triangulation throws.
 */
using System.Collections.Generic;
using Poly2Tri;
using UnityEngine;

public class PolyToTriangles {
    public static List<Vector3> Triangulate(List<Vector3> vs, List<List<Vector3>> holes) {
        try{
            // Any exception from building or triangulating the polygon is swallowed, and null is
            // returned.
            Poly2Tri.Polygon poly = Calculate(vs, holes);
            return GetTriangles(poly);
        }
        catch{
            return null;
        }
    }

    public static int[] TriangulateIndex(List<Vector3> vs, List<List<Vector3>> holes) {
        try{
        Poly2Tri.Polygon poly = Calculate(vs, holes);
        return GetTrianglesIndex(poly, vs, holes);
        }catch(System.Exception err) {
            Debug.LogError("vs.Count=" + vs.Count);
            Utility.PrintVector(vs);
            Debug.LogError(err.ToString());
            return null;
        }
    }

    /// <summary>
    /// Array overload: copies everything into lists, and leaves holes null when none are given,
    /// meaning no holes.
    /// </summary>
    public static int[] TriangulateIndex(Vector3[] vs, List<Vector3[]> holes) {
        List<Vector3> v = new List<Vector3>(); v.AddRange(vs);
        List<List<Vector3>> h = null;
        if (holes != null) {
            h = new List<List<Vector3>>();
            foreach (var v2 in holes) {
                List<Vector3> v3 = new List<Vector3>();
                v3.AddRange(v2);
                h.Add(v3);
            }
        }

        return TriangulateIndex(v, h);
    }

    public static Poly2Tri.Polygon Calculate(List<Vector3> vs, List<List<Vector3>> holes) {
        Poly2Tri.Polygon poly = GetPolygon(vs);
        if (holes != null) {
            foreach (var i in holes) {
                poly.AddHole(GetPolygon(i));
            }
        }
        P2T.Triangulate(poly);
        return poly;
    }

    static List<PolygonPoint> GetPoints(List<Vector3> vs) {
        List<PolygonPoint> pps = new List<PolygonPoint>();
        foreach (var i in vs) {
            // z is dropped, so input points must lie in the XY plane.
            pps.Add(new PolygonPoint(i.x, i.y));
        }
        return pps;
    }

    static Poly2Tri.Polygon GetPolygon(List<Vector3> vs) {
        Poly2Tri.Polygon poly = new Poly2Tri.Polygon(GetPoints(vs));
        return poly;
    }

    static List<Vector3> GetTriangles(Poly2Tri.Polygon poly) {
        List<Vector3> vs = new List<Vector3>();
        for (int i = 0; i < poly.Triangles.Count; i++) {
            for (int j = 0; j < 3; j++) {
                // Three vertices per triangle, with z set to 0.
                vs.Add(new Vector3(poly.Triangles[i].Points[j].Xf, poly.Triangles[i].Points[j].Yf, 0));
            }
        }
        return vs;
    }

    public static List<Vector3> CombineHoles(List<Vector3> vs, List<Vector3[]> holes) {
        List<List<Vector3>> hls = null;
        if (holes != null) {
            hls = new List<List<Vector3>>();
            foreach (var hl in holes) {
                List<Vector3> hl2 = new List<Vector3>(); hl2.AddRange(hl);
                hls.Add(hl2);
            }
        }
        return CombineHoles(vs, hls);
    }

    /// <summary>
    /// Outline points come first, then each hole in order. For example, with a 4-point outline, the
    /// first point of the first hole has index 4.
    /// </summary>
    public static List<Vector3> CombineHoles(List<Vector3> vs, List<List<Vector3>> holes) {
        List<Vector3> vsc = new List<Vector3>();
        vsc.AddRange(vs);

        if (holes != null) {
            foreach (var hl in holes) {
                vsc.AddRange(hl);
            }
        }
        return vsc;
    }

    static int[] GetTrianglesIndex(Poly2Tri.Polygon poly, List<Vector3> vs, List<List<Vector3>> holes) {
        List<Vector3> vsc = CombineHoles(vs, holes);

        List<int> triangles = new List<int>();
        for (int i = 0; i < poly.Triangles.Count; i++) {
            for (int j = 0; j < 3; j++) {
                TriangulationPoint tp = poly.Triangles[i].Points[j];
                for (int k = 0; k < vsc.Count; k++) {
                    // Exact comparison works because every Poly2Tri point was built from these
                    // same floats. When coordinates repeat, the first index wins.
                    if (tp.X == vsc[k].x && tp.Y == vsc[k].y) {
                        triangles.Add(k);
                        break;
                    }
                }
            }
        }
        // Reversing the whole list flips the winding of every triangle. For example, [0,1,2,
        // 2,3,0] becomes [0,3,2, 2,1,0].
        triangles.Reverse();
        return triangles.ToArray();
    }

    static int[] GetTrianglesIndex(List<Vector3> triangles, List<Vector3> poly) {
        List<int> index = new List<int>();
        foreach (var i in triangles)
            index.Add(FindIndex(i, poly));
        index.Reverse();
        return index.ToArray();
    }

    /// <summary>
    /// Returns the first index within 0.01 of v, or -1 when no point is that close.
    /// </summary>
    static int FindIndex(Vector3 v, List<Vector3> vs) {
        int index = -1;
        for (int i = 0; i < vs.Count; i++) {
            if ((v - vs[i]).magnitude < 0.01f) {
                index = i;
                return i;
            }
        }
        return index;
    }
}
