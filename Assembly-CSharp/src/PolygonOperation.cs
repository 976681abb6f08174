/*
 * 户型多边形运算. Rounds plan points to the editor precision (Utility.RoundingVector3, 0.0001),
 * finds where a point sits on the sub-outlines of a room, and does the clipping and mesh work of
 * the 2D and 3D drawers through the repo's own helpers: PL_Polygon (ClipperLib at 10000 units per
 * unit) for boolean clipping, and PolyToTriangles (Poly2Tri) for triangulation.
 * PolygonsCalculate turns a new room drawn across an existing one into a dividing wall: the part
 * of the new outline inside the host becomes the wall line, the host keeps its outline with the
 * wall's ends added, and its two sides become the host's sub-outlines.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PolygonOperation
{
    #region 精度

    public static Vector3 Specification(Vector3 v)
    {
        return Utility.RoundingVector3(v);
    }

    public static List<Vector3> Specification(List<Vector3> vs)
    {
        if (vs == null)
        {
            return null;
        }
        return Utility.RoundingVectorList(vs);
    }

    #endregion

    #region 子区域

    /// <summary>
    /// 点所在的子区域及插入位置: {sub index, index to insert at}. The first sub-outline with an edge
    /// that p lies on (strictly between its ends, within Database.lenDeviation, compared at that
    /// sub-outline's height) gives its index and the index after the edge's start point; {-1, -1}
    /// when none does.
    /// </summary>
    public static int[] GetSubvsIndex(Vector3 p, List<List<Vector3>> subvs)
    {
        int[] result = new int[] { -1, -1 };
        if (subvs == null)
        {
            return result;
        }
        for (int i = 0; i < subvs.Count; i++)
        {
            List<Vector3> sub = subvs[i];
            if (sub == null || sub.Count < 2)
            {
                continue;
            }
            Vector3 v = p;
            v.z = sub[0].z;
            for (int j = 0; j < sub.Count; j++)
            {
                int next = (j + 1) % sub.Count;
                if (Utility.IsPointInLine(v, sub[j], sub[next]))
                {
                    result[0] = i;
                    result[1] = j + 1;
                    return result;
                }
            }
        }
        return result;
    }

    #endregion

    #region 分割墙

    /// <summary>
    /// 两个房间重叠时生成分割墙. Returns false, with every out null, when the rooms do not overlap,
    /// when cur lies wholly inside other, or when cur's outline does not cross other in one piece
    /// from boundary to boundary. Otherwise top is that piece of cur's outline (the wall line),
    /// bottom is other's outline with the wall's two ends inserted, upStaggered holds other's part
    /// inside cur and its part outside cur, and divideWall is the wall other already had (its
    /// sub-outlines are replaced), or null.
    /// </summary>
    public static bool PolygonsCalculate(Polygon cur, Polygon other, out Polygon divideWall, out List<Vector3> top, out List<Vector3> bottom, out List<List<Vector3>> upStaggered, CameraDesignController cdc)
    {
        divideWall = null;
        top = null;
        bottom = null;
        upStaggered = null;
        if (cur == null || other == null || cur.vs == null || other.vs == null || cur.vs.Count < 3 || other.vs.Count < 3)
        {
            return false;
        }
        float z = other.vs[0].z;
        List<Vector3> host = SetZ(other.vs, z);
        List<Vector3> drawn = SetZ(cur.vs, z);

        // 必须有面积上的重叠
        List<List<Vector3>> inside = PL_Polygon.CommCliperSingle(drawn, host, ClipperLib.ClipType.ctIntersection, false);
        if (!HasArea(inside))
        {
            return false;
        }

        // 从房间外的一点开始走新轮廓，使房间内的部分是连续的一段
        int start = -1;
        for (int i = 0; i < drawn.Count; i++)
        {
            if (PL_Polygon.IsPointInPolygon(drawn[i], host) == 0)
            {
                start = i;
                break;
            }
        }
        if (start < 0)
        {
            return false;
        }
        List<Vector3> line = new List<Vector3>();
        for (int i = 0; i <= drawn.Count; i++)
        {
            line.Add(drawn[(start + i) % drawn.Count]);
        }

        List<List<Vector3>> pieces = new List<List<Vector3>>();
        foreach (List<Vector3> piece in PL_Polygon.GetClipLinePaths(host, line)[1])
        {
            if (piece.Count >= 2 && IsInsidePiece(piece, host))
            {
                pieces.Add(piece);
            }
        }
        if (pieces.Count != 1)
        {
            return false;
        }
        List<Vector3> wall = Specification(SetZ(pieces[0], z));
        if (PL_Polygon.IsPointInPolygon(wall[0], host) != -1 || PL_Polygon.IsPointInPolygon(wall[wall.Count - 1], host) != -1)
        {
            return false;
        }

        List<Vector3> ends = new List<Vector3>() { wall[0], wall[wall.Count - 1] };
        List<Vector3> newHost = PL_Polygon.Replenish(ends, Utility.CopyVectorList(host));

        List<List<Vector3>> subs = new List<List<Vector3>>();
        AddAreas(subs, inside, z);
        AddAreas(subs, PL_Polygon.CommCliperSingle(host, drawn, ClipperLib.ClipType.ctDifference, false), z);

        if (other.subvs != null && other.divideWallIds != null && cdc != null && cdc.polygons != null)
        {
            foreach (int id in other.divideWallIds)
            {
                Polygon old = Utility.FindPolygonById(cdc.polygons, id);
                if (old != null && old != cur)
                {
                    divideWall = old;
                    break;
                }
            }
        }

        top = wall;
        bottom = newHost;
        upStaggered = subs;
        return true;
    }

    static List<Vector3> SetZ(List<Vector3> vs, float z)
    {
        return new List<Vector3>(Utility.UnifiedZ(z, vs.ToArray()));
    }

    static bool HasArea(List<List<Vector3>> vss)
    {
        if (vss == null)
        {
            return false;
        }
        foreach (List<Vector3> vs in vss)
        {
            if (IsArea(vs))
            {
                return true;
            }
        }
        return false;
    }

    static void AddAreas(List<List<Vector3>> to, List<List<Vector3>> from, float z)
    {
        if (from == null)
        {
            return;
        }
        foreach (List<Vector3> vs in from)
        {
            if (IsArea(vs))
            {
                to.Add(Specification(SetZ(vs, z)));
            }
        }
    }

    /// <summary>
    /// 是否有面积: at least three points and an area above Database.lenDeviation squared.
    /// </summary>
    static bool IsArea(List<Vector3> vs)
    {
        return vs.Count >= 3 && Mathf.Abs(PL_Polygon.GetArea(vs)) > Database.lenDeviation * Database.lenDeviation;
    }

    /// <summary>
    /// 一段折线是否穿过房间内部（而不是沿着房间的边）: some segment's midpoint lies strictly inside.
    /// </summary>
    static bool IsInsidePiece(List<Vector3> piece, List<Vector3> host)
    {
        for (int i = 0; i < piece.Count - 1; i++)
        {
            if ((piece[i + 1] - piece[i]).magnitude < Database.lenDeviation)
            {
                continue;
            }
            if (PL_Polygon.IsPointInPolygon((piece[i] + piece[i + 1]) * 0.5f, host) == 1)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 网格

    /// <summary>
    /// 面减去洞后三角化. face is a flat outline in the XY plane (one height, the z of its first
    /// point); holes (may be null) are cut out with ClipperLib, each remaining region is
    /// triangulated with its own holes by Poly2Tri, and all regions go into one vertex and index
    /// list at the face's height. Without holes the face's own points are the vertices. A face that
    /// cannot be triangulated gives null for both.
    /// </summary>
    public static void ClipDifference(List<Vector3> face, List<Vector3[]> holes, out Vector3[] verts, out int[] tris)
    {
        verts = null;
        tris = null;
        if (face == null || face.Count < 3)
        {
            return;
        }
        float z = face[0].z;
        List<Vector3[]> usedHoles = new List<Vector3[]>();
        if (holes != null)
        {
            foreach (Vector3[] h in holes)
            {
                if (h != null && h.Length >= 3)
                {
                    usedHoles.Add(h);
                }
            }
        }
        if (usedHoles.Count == 0)
        {
            int[] t = PolyToTriangles.TriangulateIndex(face, null);
            if (t == null)
            {
                return;
            }
            verts = face.ToArray();
            tris = t;
            return;
        }

        ClipperLib.PathSetting subject = ClipperLib.PathSetting.SetSubject(PL_Polygon.ConvertToIntPointList(SetZ(face, 0)), true);
        ClipperLib.PathSetting cliper = ClipperLib.PathSetting.SetCliper(PL_Polygon.ConvertToIntPointList(SetZ(new List<Vector3>(usedHoles[0]), 0)), true);
        for (int i = 1; i < usedHoles.Count; i++)
        {
            cliper.paths.Add(PL_Polygon.ConvertToIntPointList(SetZ(new List<Vector3>(usedHoles[i]), 0)));
        }
        List<List<Vector3>> result = PL_Polygon.CommCliper(subject, cliper, ClipperLib.ClipType.ctDifference, true, false);
        if (result == null || result.Count == 0)
        {
            return;
        }

        // 外轮廓与洞的方向相反：与面积最大的一条同向的是外轮廓
        float biggest = 0;
        foreach (List<Vector3> r in result)
        {
            float a = PL_Polygon.GetArea(r);
            if (Mathf.Abs(a) > Mathf.Abs(biggest))
            {
                biggest = a;
            }
        }
        List<List<Vector3>> outers = new List<List<Vector3>>();
        List<List<List<Vector3>>> outerHoles = new List<List<List<Vector3>>>();
        List<List<Vector3>> inner = new List<List<Vector3>>();
        foreach (List<Vector3> r in result)
        {
            if (r.Count < 3)
            {
                continue;
            }
            if (PL_Polygon.GetArea(r) * biggest > 0)
            {
                outers.Add(r);
                outerHoles.Add(new List<List<Vector3>>());
            }
            else
            {
                inner.Add(r);
            }
        }
        foreach (List<Vector3> h in inner)
        {
            int owner = FindOwner(h, outers);
            if (owner >= 0)
            {
                outerHoles[owner].Add(h);
            }
        }

        List<Vector3> allVerts = new List<Vector3>();
        List<int> allTris = new List<int>();
        for (int i = 0; i < outers.Count; i++)
        {
            List<List<Vector3>> hs = outerHoles[i].Count > 0 ? outerHoles[i] : null;
            int[] t = PolyToTriangles.TriangulateIndex(outers[i], hs);
            if (t == null)
            {
                continue;
            }
            int offset = allVerts.Count;
            allVerts.AddRange(SetZ(PolyToTriangles.CombineHoles(outers[i], hs), z));
            foreach (int index in t)
            {
                allTris.Add(index + offset);
            }
        }
        if (allTris.Count == 0)
        {
            return;
        }
        verts = allVerts.ToArray();
        tris = allTris.ToArray();
    }

    /// <summary>
    /// 洞属于哪个外轮廓: the smallest outline that holds a point of the hole, or -1.
    /// </summary>
    static int FindOwner(List<Vector3> hole, List<List<Vector3>> outers)
    {
        int owner = -1;
        float ownerArea = float.MaxValue;
        for (int i = 0; i < outers.Count; i++)
        {
            bool inside = false;
            foreach (Vector3 p in hole)
            {
                int state = PL_Polygon.IsPointInPolygon(p, outers[i]);
                if (state == 1)
                {
                    inside = true;
                    break;
                }
            }
            float area = Mathf.Abs(PL_Polygon.GetArea(outers[i]));
            if (inside && area < ownerArea)
            {
                owner = i;
                ownerArea = area;
            }
        }
        return owner;
    }

    /// <summary>
    /// 挤出轮廓. ring is a closed outline; the copy is moved by depth along z. type names the parts
    /// to build: 1 the side walls (one quad of four own vertices per edge), 0 the face at the
    /// ring, 2 the face at the moved copy.
    /// </summary>
    public static void ExtrudePoly(Vector3[] ring, float depth, List<int> type, out Vector3[] verts, out int[] tris)
    {
        List<Vector3> vs = new List<Vector3>();
        List<int> ts = new List<int>();
        if (ring != null && ring.Length >= 2 && type != null)
        {
            Vector3 offset = new Vector3(0, 0, depth);
            if (type.Contains(1))
            {
                for (int i = 0; i < ring.Length; i++)
                {
                    Vector3 a = ring[i];
                    Vector3 b = ring[(i + 1) % ring.Length];
                    int k = vs.Count;
                    vs.Add(a);
                    vs.Add(b);
                    vs.Add(b + offset);
                    vs.Add(a + offset);
                    ts.AddRange(new int[] { k, k + 1, k + 2, k, k + 2, k + 3 });
                }
            }
            if (type.Contains(0))
            {
                AddFace(vs, ts, new List<Vector3>(ring));
            }
            if (type.Contains(2))
            {
                List<Vector3> moved = new List<Vector3>();
                foreach (Vector3 v in ring)
                {
                    moved.Add(v + offset);
                }
                AddFace(vs, ts, moved);
            }
        }
        verts = vs.ToArray();
        tris = ts.ToArray();
    }

    static void AddFace(List<Vector3> vs, List<int> ts, List<Vector3> face)
    {
        Vector3[] fv;
        int[] ft;
        ClipDifference(face, null, out fv, out ft);
        if (fv == null || ft == null)
        {
            return;
        }
        int offset = vs.Count;
        vs.AddRange(fv);
        foreach (int t in ft)
        {
            ts.Add(t + offset);
        }
    }

    /// <summary>
    /// 合并两个网格: the second mesh's vertices and UVs follow the first's, and its indices are
    /// moved past the first's vertices. A null index or UV array counts as empty.
    /// </summary>
    public static void MergeUV(Vector3[] v1, int[] t1, Vector2[] uv1, Vector3[] v2, int[] t2, Vector2[] uv2, out Vector3[] v, out int[] t, out Vector2[] uv)
    {
        List<Vector3> vs = new List<Vector3>();
        List<int> ts = new List<int>();
        List<Vector2> uvs = new List<Vector2>();
        if (v1 != null) vs.AddRange(v1);
        if (t1 != null) ts.AddRange(t1);
        if (uv1 != null) uvs.AddRange(uv1);
        int offset = vs.Count;
        if (v2 != null) vs.AddRange(v2);
        if (t2 != null)
        {
            foreach (int i in t2)
            {
                ts.Add(i + offset);
            }
        }
        if (uv2 != null) uvs.AddRange(uv2);
        v = vs.ToArray();
        t = ts.ToArray();
        uv = uvs.ToArray();
    }

    #endregion

    #region 矩形判断

    /// <summary>
    /// 物体的网格是否是矩形: the distinct world points of the object's mesh (within
    /// Database.lenDeviation) must be four corners with right angles. Returns them in order around
    /// the rectangle, or null.
    /// </summary>
    public static Vector3[] IsRectangle(GameObject obj)
    {
        if (obj == null)
        {
            return null;
        }
        MeshFilter mf = obj.GetComponent<MeshFilter>();
        if (mf == null || mf.sharedMesh == null)
        {
            return null;
        }
        List<Vector3> ps = new List<Vector3>();
        foreach (Vector3 local in mf.sharedMesh.vertices)
        {
            Vector3 w = obj.transform.TransformPoint(local);
            if (Utility.SubMatchOut(w, ps) < 0)
            {
                ps.Add(w);
            }
        }
        if (ps.Count != 4)
        {
            return null;
        }
        Vector3 centre = (ps[0] + ps[1] + ps[2] + ps[3]) / 4f;
        Vector3 normal = Vector3.Cross(ps[1] - ps[0], ps[2] - ps[0]);
        if (normal.sqrMagnitude < 1e-10f)
        {
            normal = Vector3.Cross(ps[1] - ps[0], ps[3] - ps[0]);
        }
        if (normal.sqrMagnitude < 1e-10f)
        {
            return null;
        }
        normal.Normalize();
        Vector3 axis = (ps[0] - centre).normalized;
        Vector3 axis2 = Vector3.Cross(normal, axis);
        ps.Sort(delegate(Vector3 a, Vector3 b)
        {
            float aa = Mathf.Atan2(Vector3.Dot(a - centre, axis2), Vector3.Dot(a - centre, axis));
            float ab = Mathf.Atan2(Vector3.Dot(b - centre, axis2), Vector3.Dot(b - centre, axis));
            return aa.CompareTo(ab);
        });
        for (int i = 0; i < 4; i++)
        {
            Vector3 e1 = (ps[(i + 1) % 4] - ps[i]).normalized;
            Vector3 e2 = (ps[(i + 3) % 4] - ps[i]).normalized;
            if (Mathf.Abs(Vector3.Dot(e1, e2)) > 0.01f)
            {
                return null;
            }
        }
        return ps.ToArray();
    }

    #endregion
}
