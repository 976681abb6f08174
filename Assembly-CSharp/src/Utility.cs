/*
 * Stateless helpers for the floor-plan designer, working on plan points, wall and ceiling names,
 * staggered floors and scene objects. Most geometry tests compare points within
 * Database.lenDeviation rather than by exact equality. Several rectangle builders share one corner
 * order: xMin-yMin, xMin-yMax, xMax-yMax, xMax-yMin. Adhere strings of the form root@child are
 * split on '@' to reach a HomeRoot object and one of its wall or ceiling children, whose trailing
 * "a,b" field names a wall edge. Staggered-floor helpers read per-sub-polygon flags and heights in
 * parallel lists and divide each height by 100 before moving points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using HomeTypeCore;	// dll

using LitJson;
using System.Xml;
using System.Windows.Forms;

using UnityEngine;

public static partial class Utility {

    public static List<GameObject> GetAhereRelevance(string adhere) {
        return null;
    }

    /// <summary>
    /// Maps the running Windows major.minor pair to OSVersion: 5.0 is Win2000, 5.1 WinXP, 6.0
    /// WinVista and 6.1 Win7, while every other pair, including later releases, falls to Win8.
    /// </summary>
    public static OSVersion GetOSVersion() {
        Version os = Environment.OSVersion.Version;
        OSVersion version = OSVersion.Unknown;
        if (os.Major == 5 && os.Minor == 1) {
            version = OSVersion.WinXP;
        } else if (os.Major == 6 && os.Minor == 0) {
            version = OSVersion.WinVista;
        } else if (os.Major == 6 && os.Minor == 1) {
            version = OSVersion.Win7;
        } else if (os.Major == 5 && os.Minor == 0) {
            version = OSVersion.Win2000;
        } else {
            version = OSVersion.Win8;
        }
        return version;
    }

    /// <summary>
    /// Joins the windowUrl and androidUrl of one materialList entry as "windowUrl@androidUrl", the
    /// layout that ResolveURL and HasPlatform read back by position.
    /// </summary>
    public static string MergeMaterialURLs(JsonData jds, int index) {
        return jds["materialList"][index]["windowUrl"].ToString() + "@" + jds["materialList"][index]["androidUrl"].ToString();
    }

    /// <summary>
    /// Same two-part layout as MergeMaterialURLs, taken from modelList instead.
    /// </summary>
    public static string MergeURLs(JsonData jds, int index) {
        return jds["modelList"][index]["windowUrl"].ToString() + "@" + jds["modelList"][index]["androidUrl"].ToString();
    }

    public static string ResolveURL(string urls, PlatformType type) {
        string[] ss = urls.Split('@');
        int index = Convert.ToInt32((int)type) - 1;
        if (index > ss.Length - 1) {
            return string.Empty;
        }
        if (string.IsNullOrEmpty(ss[index])) {
            return string.Empty;
        }
        return ss[index];
    }

    /// <summary>
    /// Uses the same indexing as ResolveURL, so it is true exactly when ResolveURL would return a
    /// non-empty part.
    /// </summary>
    public static bool HasPlatform(string urls, PlatformType type) {
        string[] ss = urls.Split('@');
        int index = Convert.ToInt32((int)type) - 1;
        if (index > ss.Length - 1) {
            return false;
        }
        if (string.IsNullOrEmpty(ss[index])) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false on layer 0. Otherwise it takes the centroid of vs and tests it against every
    /// loop or balcony polygon on the layer directly below, skipping the polygon with this id (the
    /// one being edited). It returns false as soon as the centroid lies inside one of them and true
    /// when none contains it.
    /// </summary>
    public static bool IsCreateUnderRoof(List<Vector3> vs, int layer, int id) {
        if (layer == 0) {
            return false;
        }
        foreach (Polygon p in Database.pd.polygons) {
            // 不用测试正在修改区域上的多边形
            if (p.id != id) {
                // 筛选出下一层的承重墙,测试是否部分区域飘空了
                if (p.buildLayer == layer - 1) {
                    if (p.isBalcony || p.isLoop) {
                        Vector3 point = GeometryLib.GetPolyCentreOfGravity(vs.ToArray());
                        int result = 2;
                        // A loop polygon is tested against its outline vs and a balcony against
                        // balconyFaceVS; a polygon flagged as both is treated as a loop.
                        if (p.isLoop) {
                            result = PL_Polygon.IsPointInPolygon(point, p.vs);
                        } else if (p.isBalcony) {
                            result = PL_Polygon.IsPointInPolygon(point, p.balconyFaceVS);
                        }
                        // 点存在多边形中部时返回false,否则返回true
                        if (result == 1)
                            return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Same centroid test as IsCreateUnderRoof but against the layer directly above; the top layer
    /// (Database.totalBuilder - 1) returns true before any polygon is examined.
    /// </summary>
    public static bool IsCreateRoof(List<Vector3> vs, int layer, int id) {
        if (layer == Database.totalBuilder - 1) {
            return true;
        }
        foreach (Polygon p in Database.pd.polygons) {
            // 不用测试正在修改区域上的多边形
            if (p.id != id) {
                // 筛选出上一层的承重墙,测试是否部分区域飘空了
                if (p.buildLayer == layer + 1) {
                    if (p.isBalcony || p.isLoop) {
                        Vector3 point = GeometryLib.GetPolyCentreOfGravity(vs.ToArray());
                        int result = 2;
                        if (p.isLoop) {
                            result = PL_Polygon.IsPointInPolygon(point, p.vs);
                        } else if (p.isBalcony) {
                            result = PL_Polygon.IsPointInPolygon(point, p.balconyFaceVS);
                        }
                        // 点存在多边形中部时返回false,否则返回true
                        if (result == 1)
                            return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Tests value against the open interval (0 + gap, 1 - gap).
    /// </summary>
    public static bool CheckNormalizeValue(float value, float gap) {
        return CheckNormalizeValue(value, 0.0f, 1.0f, gap);
    }

    /// <summary>
    /// True only when value lies strictly inside the range shrunk by gap at both ends, and the
    /// bounds may come in either order. With range 0..1 and gap 0.1, 0.05 and 0.9 fail while 0.5
    /// passes. When 2*gap is wider than the range, nothing passes.
    /// </summary>
    public static bool CheckNormalizeValue(float value, float range1, float range2, float gap) {
        float min = Mathf.Min(range1, range2) + gap;
        float max = Mathf.Max(range1, range2) - gap;
        return value > min && value < max;
    }

    /// <summary>
    /// True as soon as any one value passes CheckNormalizeValue; an empty array gives false.
    /// </summary>
    public static bool CheckNormalizeValues(float[] values, float range1, float range2, float gap) {
        foreach (float f in values) {
            if (CheckNormalizeValue(f, range1, range2, gap)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns where p projects along v0→v1 as a fraction of the segment length: 0 at v0, 1 at v1,
    /// and below 0 or above 1 outside the segment. For v0 (0,0,0), v1 (4,0,0) and p (1,3,0) the dot
    /// is 1 and the result 0.25. Coincident v0 and v1 yield NaN.
    /// </summary>
    public static float GetProjectNormalize(Vector3 v0, Vector3 v1, Vector3 p) {
        float dot = Vector3.Dot(p - v0, (v1 - v0).normalized);
        return dot / Vector3.Distance(v0, v1);
    }

    /// <summary>
    /// Returns {centre, centre - w, centre + w}, where w is width as a fraction of the segment
    /// length. For a segment of length 4, width 1 and p at 0.25, this gives {0.25, 0, 0.5}.
    /// </summary>
    public static float[] GetSizeProjectNormalize(Vector3 v0, Vector3 v1, Vector3 p, float width) {
        float normalize = GetProjectNormalize(v0, v1, p);
        float scale = width / Vector3.Distance(v0, v1);
        float min = normalize - scale;
        float max = normalize + scale;
        return new float[] { normalize, min, max };
    }

    /// <summary>
    /// Inserts "Touch" after "Materials/" unless the path already contains "Materials/Touch", so
    /// "Materials/Wood" becomes "Materials/TouchWood" and a second call changes nothing. Every
    /// occurrence of "Materials/" is rewritten.
    /// </summary>
    public static string AddTouchSign(string s) {
        if (s.IndexOf("Materials/Touch") == -1) {
            return s.Replace("Materials/", "Materials/Touch");
        }
        return s;
    }

    /// <summary>
    /// Inverse of AddTouchSign: "Materials/TouchWood" goes back to "Materials/Wood".
    /// </summary>
    public static string RemoveTouchSign(string s) {
        if (s.IndexOf("Materials/Touch") >= 0) {
            return s.Replace("Materials/Touch", "Materials/");
        }
        return s;
    }

    /// <summary>
    /// Returns, in the order of values, each value's position in data. Values not found are skipped
    /// rather than reported as -1, so the result can be shorter than values, and a value repeated
    /// in data reports its first position.
    /// </summary>
    public static int[] GetIconIndex(string[] data, params string[] values) {
        List<int> ints = new List<int>();
        List<string> iconMats = new List<string>(data);
        foreach (string value in values) {
            int index = iconMats.IndexOf(value);
            if (index >= 0) {
                ints.Add(index);
            }
        }
        return ints.ToArray();
    }

    /// <summary>
    /// Looks the child up by name and, if it is absent, retries once with "True" swapped for
    /// "False" or the reverse, so a wall named with either flag is found. When the name holds both
    /// words, only "True" is swapped.
    /// </summary>
    public static Transform FindWallObject(Transform root, string sub) {
        Transform trans = root.FindChild(sub);
        if (trans == null) {
            if (sub.IndexOf("True") >= 0) {
                sub = sub.Replace("True", "False");
            }
            else if (sub.IndexOf("False") >= 0) {
                sub = sub.Replace("False", "True");
            }
            trans = root.FindChild(sub);
        }
        return trans;
    }

    /// <summary>
    /// Uses the part after '@' of a "root@child" adhere string as the child name; any other shape
    /// returns null without searching.
    /// </summary>
    public static Transform FindWallObjectWithAdhere(Transform root, string adhere) {
        string[] ss = adhere.Split('@');
        if (ss.Length == 2) {
            return FindWallObject(root, ss[1]);
        }
        return null;
    }

    /// <summary>
    /// Identifies a placed item by the MD5 of its position text, rotation text and adhere string
    /// concatenated, so the same object at the same pose always gives the same hash.
    /// </summary>
    public static string GetLPMd5(string pos, string rota, string adhere) {
        return HomeTypeCore.Utility.MD5Encrypt(pos + rota + adhere);
    }

    /// <summary>
    /// Formats the pose with Database.floatPrecision before hashing. CreateLoadDWParam stores this
    /// value as a hole's lpmd5 and FindHoleWithLpmd5 matches on it later, so both sides must use
    /// the same precision and the same x,y,z,w component order.
    /// </summary>
    public static string GetLPMd5(Vector3 p, Quaternion q, string adhere) {
        // position, rotation, url组织字符串
        string pos = HomeTypeCore.Utility.Vector3ToString(p, Database.floatPrecision);
        string rota = Utility.QuaternionToComponentString(q, Database.floatPrecision);
        return HomeTypeCore.Utility.MD5Encrypt(pos + rota + adhere);
    }

    /// <summary>
    /// Like GetLPMd5 but with one decimal ("f1"), so pose changes that stay within the same
    /// one-decimal rounding leave the hash unchanged.
    /// </summary>
    public static string GetNetMd5(Vector3 p, Quaternion q, string url) {
        // position, rotation, url组织字符串
        string pos = HomeTypeCore.Utility.Vector3ToString(p, "f1");
        string rota = Utility.QuaternionToComponentString(q, "f1");
        return HomeTypeCore.Utility.MD5Encrypt(pos + rota + url);
    }

    /// <summary>
    /// Collects the ceiling sky-window outlines of sky holes on ceiling index. Holes of other types
    /// or other ceilings are skipped, and so are sky holes without an outline.
    /// </summary>
    public static List<Vector3[]> GetSkyHoles(int index, List<HoleData> hs) {
        List<Vector3[]> ret = new List<Vector3[]>();
        foreach (HoleData h in hs) {
            if (h.type == HoleType.HT_Sky && h.ceilingIndex == index) {
                // 必需新建数组,否则引用指向同一对象,无法区分
                if (h.ceilingSkyWindowHoles != null) ret.Add(h.ceilingSkyWindowHoles.ToArray());
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the shared mesh's vertices moved to world space with the transform's current
    /// localToWorldMatrix. Any exception, such as a missing MeshFilter or mesh, gives null instead
    /// of a list.
    /// </summary>
    public static List<Vector3> GetMeshVertices(Transform t) {
        try {
            List<Vector3> result = new List<Vector3>();

            Vector3[] vertices = t.GetComponent<MeshFilter>().sharedMesh.vertices;
            foreach (Vector3 v in vertices) {
                result.Add(t.localToWorldMatrix.MultiplyPoint(v));
            }
            return result;
        } catch (Exception) {
            return null;
        }
    }


    /// <summary>
    /// Returns the four corners of the rect GeometryLib builds from a and b, in the order
    /// xMin-yMin, xMin-yMax, xMax-yMax, xMax-yMin, with z forced to 0.
    /// </summary>
    public static List<Vector3> GetDiagonalLineRect(Vector3 a, Vector3 b) {
        List<Vector3> result = new List<Vector3>();
        Rect rect = GeometryLib.GetPolygonRect(new Vector3[] { a, b });
        result.Add(new Vector3(rect.xMin,rect.yMin,0.0f));
        result.Add(new Vector3(rect.xMin, rect.yMax, 0.0f));
        result.Add(new Vector3(rect.xMax, rect.yMax, 0.0f));
        result.Add(new Vector3(rect.xMax, rect.yMin, 0.0f));
        return result;
    }

    /// <summary>
    /// True when the foot of the perpendicular from p falls strictly between a and b and p lies
    /// within Database.lenDeviation of it. The index must be inside (0,1), so points at the end
    /// points themselves fail.
    /// </summary>
    public static bool IsPointInLine(Vector3 p, Vector3 a, Vector3 b) {
        float index;
        Vector3 pf = GeometryLib.GetFootpoint(p, a, b, out index);
        // 在线上,并投影点在线段之间
        if (index > 0.0f && index < 1.0f && Vector3.Magnitude(p - pf) < Database.lenDeviation)
            return true;
        return false;
    }

    /// <summary>
    /// Snaps each point of s, in place, to the first point of t within Database.lenDeviation;
    /// points with no such neighbour keep their value. The list returned is s itself, not a copy.
    /// </summary>
    public static List<Vector3> AdjustVector(List<Vector3> s, List<Vector3> t) {
        for (int i = 0; i < s.Count; i++) {
            int index = SubMatchOut(s[i], t);
            if (index >= 0) {
                s[i] = t[index];
            }
        }
        return s;
    }

    /// <summary>
    /// Applies the same in-place snap to every sub-list of s.
    /// </summary>
    public static List<List<Vector3>> AdjustVector(List<List<Vector3>> s, List<Vector3> t) {
        for (int i = 0; i < s.Count; i++) {
            s[i] =AdjustVector(s[i], t);
        }
        return s;
    }

    /// <summary>
    /// Maps the MD5 of each closed-loop edge, from point i to the next point with the last wrapping
    /// to the first, to the edge's two end points. Keys come from coordinates at eight decimals, so
    /// the same edge traversed backwards gets a different key, and two identical edges make Add
    /// throw.
    /// </summary>
    public static Dictionary<string, Vector3[]> LineToMd5(List<Vector3> vs) {
        Dictionary<string, Vector3[]> line2md5 = new Dictionary<string, Vector3[]>();
        LoopData loop = new LoopData(vs.Count);
        loop.isLoop = true;
        for (int i = 0; i < vs.Count; i++) {
            int j = loop.NextNode(i);
            string value = vs[i].ToString("f8") + vs[j].ToString("f8");
            string key = HomeTypeCore.Utility.MD5Encrypt(value);
            line2md5.Add(key, new Vector3[] { vs[i], vs[j] });
        }
        return line2md5;
    }

    /// <summary>
    /// Returns a copy with x and y each shifted by its own random amount in [0.2, 1]; z is left as
    /// it is.
    /// </summary>
    public static List<Vector3> randomOffset(List<Vector3> vs) {
        float min = 0.2f;
        float max = 1f;
        List<Vector3> vector3s = new List<Vector3>();
        foreach (Vector3 v in vs) {
            Vector3 v3 = v;
            // 随机因子
            v3.x += UnityEngine.Random.Range(min, max);
            // 随机因子
            v3.y += UnityEngine.Random.Range(min, max);
            vector3s.Add(v3);
        }
        return vector3s;
    }

    // 0.0001精度
    public static List<Vector3> RoundingVectorList(List<Vector3> vs) {
        List<Vector3> vector3s = new List<Vector3>();
        foreach (Vector3 v in vs) {
            vector3s.Add(RoundingVector3(v));
        }
        return vector3s;
    }

    // 0.0001精度
    public static Vector3 RoundingVector3(Vector3 v) {
        
        return new Vector3() {
            x = RoundingFloat(v.x),
            y = RoundingFloat(v.y),
            z = RoundingFloat(v.z)
        };
    }

    /// <summary>
    /// Rounds to four decimals, e.g. 1.23456 → 12345.6 → 12346 → 1.2346; Mathf.Round sends exact
    /// halves to the even integer.
    /// </summary>
    private static float RoundingFloat(float f) {
        int precision = 10000;
        f = Mathf.Round(f * precision) / precision;
        return f;
    }

    /// <summary>
    /// Returns the closed loop with each edge's midpoint inserted after its start point. Index 2i+1
    /// accounts for the i midpoints already inserted, so [A,B,C] becomes [A,AB,B,BC,C,CA].
    /// </summary>
    public static List<Vector3> GetInterpolate(List<Vector3> vs) {
        List<Vector3> interpolates = Utility.CopyVectorList(vs);
        LoopData loop = new LoopData(vs.Count);
        loop.isLoop = true;
        for (int i = 0; i < vs.Count; i++) {
            int index = 2 * i + 1;
            int next = loop.NextNode(i);
            interpolates.Insert(index, (vs[i] + vs[next]) * 0.5f);
        }
        return interpolates;
    }

    /// <summary>
    /// Returns the height of the first staggered sub-polygon whose vertices include both d1 and d2
    /// within lenDeviation, divided by 100, or 0 when none matches. A stored height of 30 gives
    /// 0.3. The three lists are indexed together and must be at least as long as subvs.
    /// </summary>
    public static float IsStaggeredSweep(Vector3 d1, Vector3 d2, List<List<Vector3>> subvs, List<bool> isSubStaggered, List<float> subStaggeredHeight) {
        float sh = 0.0f;
        for (int i = 0; i < subvs.Count; i++) {
            // 错层
            if (isSubStaggered[i] && subStaggeredHeight[i] != 0) {
                int d1Index = SubMatchOut(d1, subvs[i]);
                int d2Index = SubMatchOut(d2, subvs[i]);
                if (d1Index >= 0 && d2Index >= 0) {
                    sh = subStaggeredHeight[i] / 100.0f;
                    break;
                }
            }
        }
        return sh;
    }

    /// <summary>
    /// Linear search for the first point within Database.lenDeviation of v; returns -1 when there
    /// is none.
    /// </summary>
    public static int SubMatchOut(Vector3 v, List<Vector3> vs) {
        int index = -1;
        for (int j = 0; j < vs.Count; j++) {
            if (Vector3.Magnitude(v - vs[j]) < Database.lenDeviation) {
                index = j;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// v is a struct copy, so setting its z to the sub's first z affects only this test; it lets a
    /// flat point be compared with a sub at another height. The result is true when v matches a
    /// vertex, or lies near an edge with its foot strictly between that edge's ends. An empty sub
    /// throws on sub[0].
    /// </summary>
    public static bool isInSub(Vector3 v, List<Vector3> sub) {
        v.z = sub[0].z;
        int index = SubMatchOut(v, sub);
        if (index >= 0) {
            return true;
        }

        LoopData loop = new LoopData(sub.Count);
        loop.isLoop = true;
        for (int j = 0; j < sub.Count; j++) {
            int next = loop.NextNode(j);
            float dis;
            Vector3 p = GeometryLib.GetFootpoint(v, sub[j], sub[next], out dis);
            if (dis > 0 && dis < 1 && Vector3.Magnitude(v - p) < Database.lenDeviation) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the last '_' field of the text after the last '@' as "a,b" and returns those two ints.
    /// A field that does not split into exactly two parts gives null, and non-numeric parts throw
    /// from int.Parse.
    /// </summary>
    public static int[] FindIndexFromAdhere(string s) {
        // Shell@True_ceilingSub_1,1
        // Shell@
        int[] ints = null;
        string[] ss = s.Split('@');
        ss = ss[ss.Length - 1].Split('_');
        ss = ss[ss.Length - 1].Split(',');
        if (ss.Length == 2)
            ints = new int[] { int.Parse(ss[0]), int.Parse(ss[1]) };
        return ints;
    }

    /// <summary>
    /// Maps each loop edge "i,j" (j the next index, wrapping) to the raw, undivided height of a
    /// staggered sub-polygon that contains both end points within 0.002. CreateLoadDWParam looks
    /// holes up in staggeredLines with the same "a,b" key format. Null or mismatched-length lists
    /// give an empty map, and an edge matched by two staggered subs makes Add throw.
    /// </summary>
    public static Dictionary<string, float> GetStaggeredLines(List<Vector3> vs, List<List<Vector3>> subvs, List<bool> isStaggered, List<float> height) {
        Dictionary<string, float> result = new Dictionary<string, float>();
        LoopData loop = new LoopData(vs.Count);
        loop.isLoop = true;
        if (subvs != null && isStaggered != null && height != null && subvs.Count == isStaggered.Count && subvs.Count == height.Count) {
            for (int i = 0; i < loop.Length; i++) {
                int j = loop.NextNode(i);
                for (int k = 0; k < subvs.Count; k++) {
                    if (isStaggered[k] && isAboutContains(subvs[k], vs[i]) && isAboutContains(subvs[k], vs[j])) {
                        result.Add(i + "," + j, height[k]);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Tries exact Contains first, then a fixed 0.002 distance tolerance that is independent of the
    /// Database.lenDeviation used elsewhere.
    /// </summary>
    public static bool isAboutContains(List<Vector3> vs, Vector3 v) {
        bool result = vs.Contains(v);
        if (!result) {
            foreach (Vector3 v3 in vs) {
                float dis = Vector3.Magnitude(v3 - v);
                if (dis < 0.002f) {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same search as SubMatchOut with the arguments in the other order.
    /// </summary>
    public static int AboutIndexOf(List<Vector3> vs, Vector3 v) {
        int index = -1;
        for (int i = 0; i < vs.Count; i++) {
            float dis = Vector3.Magnitude(vs[i] - v);
            if (dis < Database.lenDeviation) {
                index = i;
                break;
            }
        }
        return index;
    }

    // 子多边形层数
    public static List<Vector3> AddStaggeredHeight(List<Vector3> vs, List<bool> isSta, List<float> hs, int index) {
        if (isSta != null && hs != null && index < isSta.Count && index < hs.Count) {
            if (isSta[index] && hs[index] != 0.0f) {
                return AddStaggeredHeight(vs, hs[index]);
            }
        }
        return vs;
    }

    /// <summary>
    /// Returns a copy with every z reduced by h/100, so a height of 30 moves a point from z 2.0 to
    /// 1.7.
    /// </summary>
    public static List<Vector3> AddStaggeredHeight(List<Vector3> vs, float h) {
        List<Vector3> result = Utility.CopyVectorList(vs);
        h /= 100.0f;
        for (int i = 0; i < result.Count; i++) {
            Vector3 v = result[i];
            v.z -= h;
            result[i] = v;
        }
        return result;
    }

    // 用vs(list或array)增加错层点 
    public static List<Vector3> AddStaggeredHeight(Vector3[] vs, float h) {
        List<Vector3> vs2 = Utility.CopyVectorList(vs);
        return AddStaggeredHeight(vs2, h);
    }

    /// <summary>
    /// 取四边形中夹角
    /// </summary>
    /// <param name="vs"></param>
    /// <returns></returns>
    public static float GetAngleInVertices(List<Vector3> vs) {
        Vector3 dir;
        float ds = Vector3.Magnitude(vs[3] - vs[0]);
        float db = Vector3.Magnitude(vs[1] - vs[0]);
        if (ds > db) {
            dir = vs[3] - vs[0];
        } else {
            dir = vs[1] - vs[0];
        }
        return Vector3.Angle(Vector3.right, dir);
    }

    public static Vector3 MinVector(List<Vector3> vs) {
        Vector3 point = Vector3.zero * Mathf.Infinity;
        foreach (Vector3 v in vs) {
            point = Vector3.Min(point, v);
        }
        return point;
    }

    public static Vector3 MaxVector(List<Vector3> vs) {
        Vector3 point = -Vector3.zero * Mathf.Infinity;
        foreach (Vector3 v in vs) {
            point = Vector3.Max(point, v);
        }
        return point;
    }

    /// <summary>
    /// Returns a list of len empty strings; zero or a negative len gives an empty list.
    /// </summary>
    public static List<string> InitList(int len) {
        List<string> list = new List<string>();
        for (int i = 0; i < len; i++) {
            list.Add(string.Empty);
        }
        return list;
    }

    /// <summary>
    /// Sums mesh area per fixed-material pid over the direct children of each polygon's
    /// HomeRoot_&lt;id&gt; object that carry a Model3DController with a non-empty fma.pid. Roots
    /// that GameObject.Find cannot see, including inactive ones, add nothing.
    /// </summary>
    public static Dictionary<string, float> GetFixMaterialList(List<Polygon> ps) {
        Dictionary<string, float> re = new Dictionary<string, float>();
        List<int> ids = GetPolygonIds(ps);
        foreach (int id in ids) {
            GameObject go = GameObject.Find("HomeRoot_" + id);
            if (go != null) {
                foreach (Transform trans in go.transform) {
                    Model3DController controller = trans.gameObject.GetComponent<Model3DController>();
                    if (controller != null && controller.fma != null && !string.IsNullOrEmpty(controller.fma.pid)) {
                        float area = GetFixArea(trans.gameObject);
                        if (!re.ContainsKey(controller.fma.pid)) {
                            re.Add(controller.fma.pid, area);
                        } else {
                            re[controller.fma.pid] += area;
                        }
                    } else {
                        // 铺贴为null
                    }

                }
            }
        }
        return re;
    }

    // 地砖的面积 : 假设前三点为一个平面
    public static float GetFixArea(GameObject obj) {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        // 面积计算，不除以10000
        float area = GeometryLib.GetSpacePolyArea(mesh.vertices, mesh.triangles);
        return area;
    }

    /// <summary>
    /// Draws random non-negative ints until one is not yet in result, then appends it and returns
    /// it. Each call grows result by one and keeps its ids unique.
    /// </summary>
    public static int CreateRandomID(ref List<int> result) {
        int value = 0;
        do {
            System.Random random = new System.Random();
            value = random.Next();
        } while (result.Contains(value));
        result.Add(value);
        return value;
    }

    /// <summary>
    /// Parses "x,y,z;x,y,z" into points. Any entry without exactly three comma parts, such as the
    /// empty one after a trailing ';', is skipped silently.
    /// </summary>
    public static List<Vector3> GetVector3List(string s) {
        string[] vs = s.Split(';');
        List<Vector3> result = new List<Vector3>();
        for (int i = 0; i < vs.Length; i++) {
            string[] xyz = vs[i].Split(',');
            if (xyz.Length == 3) {
                float x = HomeTypeCore.Utility.ParseFloat(xyz[0]);
                float y = HomeTypeCore.Utility.ParseFloat(xyz[1]);
                float z = HomeTypeCore.Utility.ParseFloat(xyz[2]);
                result.Add(new Vector3(x, y, z));
            }
        }
        return result;
    }

    

    /// <summary>
    /// Same parsing with a caller-chosen separator between points; components are still split on
    /// ','.
    /// </summary>
    public static List<Vector3> GetVector3List(string s, char separator) {
        string[] vs = s.Split(separator);
        List<Vector3> result = new List<Vector3>();
        for (int i = 0; i < vs.Length; i++) {
            string[] xyz = vs[i].Split(',');
            if (xyz.Length == 3) {
                float x = HomeTypeCore.Utility.ParseFloat(xyz[0]);
                float y = HomeTypeCore.Utility.ParseFloat(xyz[1]);
                float z = HomeTypeCore.Utility.ParseFloat(xyz[2]);
                result.Add(new Vector3(x, y, z));
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a copy of vs with p appended unless a point already lies within 0.001 of it.
    /// </summary>
    public static List<Vector3> AddPoint(List<Vector3> vs, Vector3 p) {
        bool flag = true;
        List<Vector3> result = CopyVectorList(vs);
        foreach (Vector3 v in result) {
            if (Vector3.Magnitude(v - p) < 0.001f) {
                flag = false;
                break;
            }
        }
        if (flag) {
            result.Add(p);
        }
        return result;
    }

    public static string GetXMLString(XmlDocument doc) {
        string xmlStr = string.Empty;
        using (MemoryStream mStream = new MemoryStream()) {
            // 将XmlDocument存入XmlTextWriter(注意第二个参数的编码,必需以UTF-8否则写入中文会导致加载失败)
            using (XmlTextWriter xtw = new XmlTextWriter(mStream, null)) {
                xtw.Formatting = Formatting.Indented;
                //CreateElement只能获取节点信息,要获取全部需写入流
                doc.WriteContentTo(xtw);
                // Closing flushes the writer's buffered output into the stream before ToArray
                // reads it; MemoryStream.ToArray still works after the stream is closed.
                xtw.Close();

                // 将XmlTextWriter的内容流转换成byte[], 用UTF-8编码显示为string返回
                byte[] docByte = mStream.ToArray();
                xmlStr = System.Text.Encoding.UTF8.GetString(docByte);
            }
        }
        return xmlStr;
    }

    /// <summary>
    /// Places (int)density points evenly on a circle of radius r around p in the xy plane, with z
    /// forced to 0, then reverses them. Density 4 yields the angles 270, 180, 90 and 0 degrees in
    /// that order, i.e. clockwise.
    /// </summary>
    public static List<Vector3> GetCircular(Vector3 p, float r, float density) {
        List<Vector3> vs = new List<Vector3>();
        // 上下面,90度分成4个点
        float dur = 360.0f / density;
        for (int i = 0; i < (int)density; i++) {
            // 顶部
            float x = p.x + r * Mathf.Cos(i * dur * Mathf.Deg2Rad);
            float y = p.y + r * Mathf.Sin(i * dur * Mathf.Deg2Rad);
            vs.Add(new Vector3(x, y, 0));
        }
        vs.Reverse();
        return vs;
    }

    /// <summary>
    /// Copies the door and window properties into a PostData, then recentres floorRect on p and
    /// builds postVs from its corners in the shared corner order. worldCenter is taken before the
    /// move, so it keeps drawRect's centre rather than p.
    /// </summary>
    public static PostData CreatePostData(DoorWindowProperty dwp, Vector3 p) {
        PostData postd = new PostData();
        postd.floorRect = dwp.drawRect;
        postd.width = dwp.width;
        postd.height = dwp.height;
        postd.length = dwp.length;
        postd.rise = dwp.rise;
        postd.worldCenter = dwp.drawRect.center;
        postd.worldRotation = Quaternion.identity;
        postd.iconMatResource = dwp.iconMatResource;
        postd.url = dwp.modelurl;
        postd.postType = dwp.postType;

        postd.floorRect.center = p;
        Rect rect = postd.floorRect;
        List<Vector3> vs = new List<Vector3>();
        vs.Add(new Vector3(rect.xMin, rect.yMin, 0));
        vs.Add(new Vector3(rect.xMin, rect.yMax, 0));
        vs.Add(new Vector3(rect.xMax, rect.yMax, 0));
        vs.Add(new Vector3(rect.xMax, rect.yMin, 0));
        // 柱子的vs
        postd.postVs = vs;
        postd.radius = dwp.radius;
        return postd;
    }
    
    public static Rect RectBulge(Rect rect, float offsetWidth, float offsetHeight, int aglin) {
        Rect holeRect = rect;
        holeRect.width += offsetWidth;
        holeRect.height += offsetHeight;
        return holeRect;
    }

    /// <summary>
    /// Returns the four corners of a size.x by size.y rectangle centred on p, kept at p.z, in the
    /// same corner order as GetDiagonalLineRect.
    /// </summary>
    public static Vector3[] SpreadCubeFromPoint(Vector3 p, Vector2 size) {
        float w = size.x / 2;
        float h = size.y / 2;

        Vector3[] vs = new Vector3[4];
        vs[0] = new Vector3(p.x - w, p.y - h, p.z);
        vs[1] = new Vector3(p.x - w, p.y + h, p.z);
        vs[2] = new Vector3(p.x + w, p.y + h, p.z);
        vs[3] = new Vector3(p.x + w, p.y - h, p.z);
        return vs;
    }

    /// <summary>
    /// Writes x, y, width and height, comma-separated at Database.floatPrecision; Rect.left and
    /// Rect.top are x and y.
    /// </summary>
    public static string RectToString(Rect rect) {
        string s = string.Empty;
        s += rect.left.ToString(Database.floatPrecision) + ",";
        s += rect.top.ToString(Database.floatPrecision) + ",";
        s += rect.width.ToString(Database.floatPrecision) + ",";
        s += rect.height.ToString(Database.floatPrecision);
        return s;
    }

    /// <summary>
    /// Joins the points with ';', the separator that GetVector3List(string) splits on; null or
    /// empty input gives an empty string.
    /// </summary>
    public static string Vector3ListToString(Vector3[] vs) {
        if (vs == null || vs.Length == 0) { return string.Empty; }
        List<string> strs = new List<string>();
        foreach (Vector3 v in vs) {
            strs.Add(HomeTypeCore.Utility.Vector3ToString(v, Database.floatPrecision));
        }
        return string.Join(";", strs.ToArray());
    }

    public static string Vector3ListToString(Vector3[] vs, string separator) {
        if (vs == null || vs.Length == 0) { return string.Empty; }
        List<string> strs = new List<string>();
        foreach (Vector3 v in vs) {
            strs.Add(HomeTypeCore.Utility.Vector3ToString(v, Database.floatPrecision));
        }
        return string.Join(separator, strs.ToArray());
    }

    public static string Vector3ListToString(List<Vector3> vs) {
        if (vs == null || vs.Count == 0) { return string.Empty; }
        return Utility.Vector3ListToString(vs.ToArray());
    }

    // 添加交收点的思路,index未排序
    public static List<int> Replenish(List<int> indies) {
        List<int> list = new List<int>();
        indies.Sort();
        for (int i = 0; i < indies.Count; i++) {
        }

        return list;
    }

    // 精度0.01f
    public static int IndexOf(List<Vector3> vs, Vector3 v) {
        int index = -1;
        for (int i = 0; i < vs.Count; i++) {
            if (Vector3.Distance(vs[i], v) < 0.01f) {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Rounds every point in place to three decimals by formatting and re-parsing, and returns the
    /// same list.
    /// </summary>
    public static List<Vector3> SimplifyFloat(List<Vector3> vs) {
        for (int i = 0; i < vs.Count; i++) {
            vs[i] = SimplifyFloat(vs[i]);
        }
        return vs;
    }

    public static Vector3 SimplifyFloat(Vector3 v) {
        return new Vector3(float.Parse(v.x.ToString("f3")), float.Parse(v.y.ToString("f3")), float.Parse(v.z.ToString("f3")));
    }

    /// <summary>
    /// Shallow copy: null stays null, otherwise a new list with the same elements.
    /// </summary>
    public static List<string> CopyStringList(List<string> list) {
        if(list == null) { return null; }
        List<string> list2 = new List<string>();
        foreach (string o in list) {
            list2.Add(o);
        }
        return list2;
    }

    public static List<Color> CopyColorList(List<Color> list) {
        if (list == null) { return null; }
        List<Color> list2 = new List<Color>();
        foreach (Color o in list) {
            list2.Add(o);
        }
        return list2;
    }

    public static List<int> CopyIntList(List<int> list) {
        if (list == null) { return null; }
        List<int> list2 = new List<int>();
        foreach (int o in list) {
            list2.Add(o);
        }
        return list2;
    }

    /// <summary>
    /// Copies each inner list as well, so neither the outer nor the inner lists are shared with s.
    /// </summary>
    public static List<List<Vector3>> CopyVectorList(List<List<Vector3>> s) {
        if (s == null) { return null; }
        List<List<Vector3>> results = new List<List<Vector3>>();
        foreach (List<Vector3> vs in s) {
            results.Add(CopyVectorList(vs));
        }
        return results;
    }

    public static List<Vector3> CopyVectorList(List<Vector3> s) {
        if (s == null) { return null; }
        List<Vector3> results = new List<Vector3>();
        foreach (Vector3 v in s) {
            results.Add(v);
        }
        return results;
    }

    public static List<Vector3> CopyVectorList(Vector3[] s) {
        if (s == null) { return null; }
        List<Vector3> results = new List<Vector3>();
        foreach (Vector3 v in s) {
            results.Add(v);
        }
        return results;
    }

    public static void Print(List<Vector3> vs) {
        Utility.Print(vs.ToArray(), "vs");
    }

    public static void Print(List<Vector3> vs, string pre) {
        Utility.Print(vs.ToArray(), pre);
    }

    /// <summary>
    /// Logs each point as a C# statement that rebuilds it, pre.Add(new Vector3(xf,yf,zf));, all in
    /// one error-level message.
    /// </summary>
    public static void Print(Vector3[] vs, string pre) {
        string mess = string.Empty;
        foreach (Vector3 v in vs) {
            mess += pre + ".Add(new Vector3(" + v.x + "f," + v.y + "f," + v.z + "f));" + System.Environment.NewLine;
        }
        Debug.LogError(mess);
    }

    /// <summary>
    /// Logs each point at six decimals between start and end markers, one message per point; null
    /// logs a single marker instead.
    /// </summary>
    public static void PrintVector(Vector3[] vs) {
        if (vs == null) {
            Debug.LogError("--------------------Null-----------------------");
            return;
        }
        Debug.LogError("--------------------PrintVector Start-----------------------");
        foreach (Vector3 v in vs) {
            Debug.LogError(v.ToString("f6"));
        }
        Debug.LogError("--------------------PrintVector End-----------------------");
    }

    public static void PrintVector(List<Vector3> vs) {
        Utility.PrintVector(vs.ToArray());
    }

    // 孔对象,用于与多边形墙求差
    public static void GetFloorHolesAndCeilingHoles(int curLayer, List<Polygon> polygons, out List<Vector3[]> floorHoles, out List<Vector3[]> ceilingHoles) {
        floorHoles = null;
        ceilingHoles = null;

        foreach (Polygon p in polygons) {
            // 加入天花板洞
            if (p.buildLayer == curLayer) {
                if (p.stairsData != null) {
                    if (ceilingHoles == null) ceilingHoles = new List<Vector3[]>();
                    foreach (StairsData sData in p.stairsData) {
                        Vector3[] stairsVs = new Vector3[sData.ceilingHole.Length];
                        sData.ceilingHole.CopyTo(stairsVs, 0);
                        ceilingHoles.Add(stairsVs);
                    }
                }
            }
            // 加入地板洞
            if (p.buildLayer + 1 == curLayer) {
                if (p.stairsData != null) {
                    if (floorHoles == null) floorHoles = new List<Vector3[]>();
                    foreach (StairsData sData in p.stairsData) {
                        Vector3[] stairsVs = new Vector3[sData.floorHole.Length];
                        sData.floorHole.CopyTo(stairsVs, 0);
                        floorHoles.Add(stairsVs);
                    }
                }
            }

        }
    }



    /// <summary>
    /// Sets every z in place and returns the same array, not a copy.
    /// </summary>
    public static Vector3[] UnifiedZ(float z, Vector3[] arr) {
        for (int i = 0; i < arr.Length; i++) {
            Vector3 v = arr[i];
            v.z = z;
            arr[i] = v;
        }
        return arr;
    }

    

    public static List<int> GetPolygonRootIds(List<Polygon> ps) {
        List<int> result = new List<int>();
        foreach (Polygon p in ps) {
            result.Add(p.rootId);
        }
        return result;
    }

    public static List<int> GetPolygonIds(List<Polygon> ps) {
        List<int> result = new List<int>();
        foreach (Polygon p in ps) {
            result.Add(p.id);
        }
        return result;
    }

    // 获取大于X层的构建
    public static List<Polygon> GetPolygonsFromLayerGreater(List<Polygon> ps, int layer) {
        List<Polygon> result = new List<Polygon>();
        foreach (Polygon p in ps) {
            if (p.buildLayer > layer) {
                result.Add(p);
            }
        }
        return result;
    }

    // 获取第X层的构建
    public static List<Polygon> GetPolygonsFromLayer(List<Polygon> ps, int layer) {
        List<Polygon> result = new List<Polygon>();
        foreach (Polygon p in ps) {
            if (p.buildLayer == layer) {
                result.Add(p);
            }
        }
        return result;
    }

    /// <summary>
    /// Stacks every storey below curLayer: each adds its height plus 0.001 plus
    /// Database.ceilingHolesThickness, and the sum is returned as a y offset. With heights [3, 3]
    /// and thickness 0.1, layer 2 gets 6.202 and layer 0 gets 0. data needs at least curLayer
    /// entries.
    /// </summary>
    public static Vector3 GetBuilderUpOffset(int curLayer, List<float> data) {
        float offsetHeight = 0;
        for (int i = 0; i < curLayer; i++) {
            offsetHeight += data[i] + 0.001f + Database.ceilingHolesThickness;
        }
        return new Vector3(0, offsetHeight, 0);
    }


    /// <summary>
    /// 用于拦截场景对象的碰撞(递归所有子对象)
    /// </summary>
    /// <param name="objnames">Object names.</param>
    public static void AddIntercept(string[] objnames) {
        // Roots that GameObject.Find cannot find, including inactive ones, are skipped. Under a
        // found root, every descendant with a BoxCollider, inactive ones included, gets an
        // NGUIEventMask if it lacks one.
        foreach (string str in objnames) {
            GameObject obj = GameObject.Find(str);
            if (obj != null) {
                Component[] cs = obj.GetComponentsInChildren(typeof(Transform), true);
                foreach (Component com in cs) {
                    BoxCollider box = com.gameObject.GetComponent<BoxCollider>();
                    UIButton button = com.gameObject.GetComponent<UIButton>();
                    UIToggle toggle = com.gameObject.GetComponent<UIToggle>();
                    if (box != null) {
                        com.gameObject.AddMissingComponent<NGUIEventMask>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 取列表长度内的单位数
    /// </summary>
    /// <param name="pint"></param>
    /// <param name="listLength"></param>
    /// <param name="total"></param>
    /// <param name="startIndex"></param>
    /// <param name="offset"></param>
    public static void GetListOffset(int pint, int listLength, int total, out int startIndex, out int offset) {
        // 取样长度为total-day(6)
        int difference = Mathf.Max(0, total - listLength);
        // difference is the last start index that still leaves room for a full window of
        // listLength (0 when the whole list fits in one). With total 10 and listLength 6, difference
        // is 4, so pint 3 gives start 3 and offset 0, while pint 7 gives start 4 and offset 3.
        if (pint <= difference) {
            startIndex = pint;
            offset = 0;
        } else {
            startIndex = difference;
            offset = pint - difference;
        }
    }

    public static string ReplaceHost(string url) {
        Uri uriUrl = new Uri(url);
        Uri uriServer = new Uri(Database.server);
        string urlPort = (uriUrl.Port == 80) ? string.Empty : ":" + uriUrl.Port;
        string serverPort = (uriServer.Port == 80) ? string.Empty : ":" + uriServer.Port;
        string urlPath = string.Empty;

        if (uriUrl.Host == uriServer.Host && urlPort == serverPort) {
            return url;
        }
        string result = url.Replace(uriUrl.Host.ToString() + urlPort, uriServer.Host.ToString() + serverPort + urlPath);
        return result;
    }

    /// <summary>
    /// Returns 2 as soon as any FurnitureCenter-layer object has ObjectData whose lp type is
    /// "Model", otherwise 1.
    /// </summary>
    public static int IsFurniture() {
        object[] items = GetSceneAllObjects(typeof(GameObject), UnityEngine.LayerMask.NameToLayer(HomeTypeCore.LayerName.FurnitureCenter.ToString()));
        foreach (GameObject o in items) {
            ObjectData od = o.GetComponent<ObjectData>();
            if (od != null && od.lp != null && od.lp.type == "Model") {
                return 2;
            }
        }
        return 1;
    }

    /// <summary>
    /// Logs the form body decoded with Encoding.Default, after the url and a '?'.
    /// </summary>
    public static void PrintForm(string url, WWWForm form) {
        Debug.Log(url + "?" + System.Text.Encoding.Default.GetString(form.data));
    }

    public static void PrintForm(WWWForm form) {
        Debug.Log(System.Text.Encoding.Default.GetString(form.data));
    }

    public static void FindControlCamera(out CameraDesignController design, out CameraViewController view) {
        design = GameObject.FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController;
        view = GameObject.FindObjectOfType(typeof(CameraViewController)) as CameraViewController;
    }

    /// <summary>
    /// Only the design camera's polygons are checked, and an IsNull state from HandleHomeTypeData
    /// means there is no content. When no CameraDesignController exists, the answer is true.
    /// </summary>
    public static bool HasContent() {
        CameraDesignController design;
        CameraViewController view;
        FindControlCamera(out design, out view);
        if (design != null) {
            ProductData pd = new ProductData();
            HomeTypeDataState state = pd.HandleHomeTypeData(design.polygons);
            if (state == HomeTypeDataState.IsNull) {
                return false;
            } else {
                return true;
            }
        }
        // 查询其他时默认返回true
        return true;
    }

    /// <summary>
    /// A non-zero Database.stencilScale overrides everything. Otherwise x = width / (rate*10) and z
    /// = height / (rate*10) while y stays 1, so width 800, height 600 and rate 2 give (40, 1, 30).
    /// </summary>
    public static Vector3 ScalePicture(int width, int height, float rate) {
        if (Database.stencilScale != Vector3.zero) {
            return Database.stencilScale;
        }

        Vector3 result = Vector3.one;
        float ratio = rate * 10;
        result.x = width / ratio;
        result.z = height / ratio;

        return result;
    }

    /// <summary>
    /// 缩放图片到原大小
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public static Vector3 ScalePicture(int width, int height) {
        if (Database.stencilScale != Vector3.zero) {
            return Database.stencilScale;
        }

        // Keeps the aspect ratio with y fixed at 1, so 1600 by 400 gives x = 4; a zero height
        // gives an infinite x.
        Vector3 result = Vector3.one;
        result.x = (float)width / (float)height;
        return result;
    }

    // xy平面只是限制x的值域0.0f~1.0f:即限制过大的x值
    // 目前可传相同值限制一边为正方形;
    public static Vector3 ScalePicture(int width, int height, float wLimit, float hLimit) {
        // Shrinks the aspect-ratio scale to fit: 1600 by 400 gives x 4, and with wLimit 2 this
        // becomes x 2 and y 0.5. The y check then runs on that result, so a tall image is narrowed
        // instead. A stencilScale override also passes through these limits.
        Vector3 result = ScalePicture(width, height);
        Debug.Log(result.x + "," + wLimit);
        if (result.x > wLimit) {
            result.y = wLimit / result.x;
            result.x = wLimit;
        }
        if (result.y > hLimit) {
            result.x = result.x * hLimit / result.y;
            result.y = hLimit;
        }
        return result;
    }

    // len空缺长度;ele摆放个体长度
    private static int GetOptimalNumber(float len, float ele, out float scale) {
        // Rounds len/ele to the nearest count and stretches each piece to share the leftover. len
        // 10 and ele 1.1 give 9 pieces with 0.1 left over, about 0.0111 added to each and a scale
        // of about 1.0101. A gap shorter than half an element gives 0 pieces.
        int num = Mathf.FloorToInt(len / ele + 0.5f);
        float surplus = len - num * ele;
        float Individual = surplus / num; // 条上每条平分剩余空间
        scale = (ele + Individual) / ele; // 每条1.1米长需增加缩放系数
        return num;
    }


    // min平面起始位置;scaled缩放后长度;tiling铺贴次数
    private static float[] GetAveragePosistion(float min, float scaled, int tiling) {
        // Returns the centres of tiling consecutive pieces of length scaled starting at min; min
        // 0, scaled 2 and tiling 3 give 1, 3, 5.
        float[] points = new float[tiling];
        float halfScaled = scaled / 2f;
        // 使用缩放后的创建
        for (int i = 0; i < tiling; i++) {
            float point = (2 * i + 1) * halfScaled + min;
            points.SetValue(point, i);
        }

        return points;
    }

    /// <summary>
    /// 根据adhere查找对象
    /// </summary>
    /// <param name="adhere"></param>
    /// <param name="root"></param>
    /// <param name="obj"></param>
    public static void FindAdhereObjects(string adhere, out GameObject root, out GameObject obj) {
        // Both outs stay null unless adhere splits on '@' into exactly two parts. The child is
        // found by the path "root/child" under the root named by the first part.
        root = null;
        obj = null;
        string[] ss = adhere.Split('@');
        if (ss.Length == 2) {
            root = GameObject.Find(ss[0]);
            obj = GameObject.Find(ss[0] + "/" + ss[1]);
        }
    }

    /// <summary>
    /// Parses the last '_' field after '@' as comma-separated ints, so
    /// "HomeRoot_7@True_wall_inner_0,1" gives {0,1}. Without exactly one '@' the array is empty,
    /// and any non-numeric part throws.
    /// </summary>
    public static int[] ResolveAdhereIndex(string adhere) {
        List<int> ints = new List<int>();
        string[] ss = adhere.Split('@');
        if (ss.Length == 2) {
            string[] indexStr = ss[1].Split('_');
            string s = indexStr[indexStr.Length - 1];
            string[] t = s.Split(',');
            foreach (string c in t) {
                ints.Add(int.Parse(c));
            }
        }
        return ints.ToArray();
    }

    /// <summary>
    /// Extension method that walks the hierarchy breadth-first and sets the layer on the object and
    /// on every descendant at any depth.
    /// </summary>
    public static void SetLayerWithChild(this GameObject go, int layer) {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(go.transform);
        while (queue.Count > 0) {
            var temp = queue.Dequeue();
            temp.gameObject.layer = layer;
            for (int i = 0; i < temp.childCount; i++) {
                queue.Enqueue(temp.GetChild(i));
            }
        }
    }

    public static Vector3 GetFirstCameraPosition(List<Model3D> model3ds) {
        return Vector3.zero;
    }

    // 向上查找对象及其父对象上的ModelData
    public static ModelData GetObjectModelData(GameObject go) {
        ModelData data = null;
        // Starts with go itself, then climbs parents until a ModelData is found or the root has
        // been checked; returns null when nothing in the chain has one.
        do {
            data = go.GetComponent<ModelData>();
            go = go.transform.parent == null ? null : go.transform.parent.gameObject;
        } while (data == null && go != null);
        return data;
    }
}
