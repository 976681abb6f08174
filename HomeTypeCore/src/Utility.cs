/*
 * Shared helpers of the library: parsing and formatting of the "k=v;k=(...)" command texts,
 * vectors and rotations; MD5; plan geometry (moving points along a direction, rotating and copying
 * point lists, rings, bounds corners, snapping the cursor to outlines); scene look-ups; screen
 * capture; and the layout of radial menus, tile grids and page buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

namespace HomeTypeCore
{
    public static class Utility
    {
        //--------------------------解析与格式化-------------------------//

        /// <summary>
        /// 解析 "k=v;k=(a=1;b=2)" 形式的命令。括号中的内容作为一个值（去掉最外层括号），
        /// 同名键按出现顺序追加到列表中；键和值去掉首尾空白，空段与没有 '=' 的段被跳过。
        /// </summary>
        public static Dictionary<string, List<string>> ParseKeyValueRegex(string text)
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            if (string.IsNullOrEmpty(text))
                return dict;

            foreach (string part in SplitTopLevel(text, ';'))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0)
                    continue;

                string key = part.Substring(0, eq).Trim();
                string value = StripParentheses(part.Substring(eq + 1).Trim());
                if (key.Length == 0)
                    continue;

                List<string> list;
                if (!dict.TryGetValue(key, out list))
                {
                    list = new List<string>();
                    dict.Add(key, list);
                }
                list.Add(value);
            }
            return dict;
        }

        //按分隔符切分，括号内的分隔符不算
        public static List<string> SplitTopLevel(string text, char separator)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '(')
                    depth++;
                else if (c == ')' && depth > 0)
                    depth--;
                else if (c == separator && depth == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        //整个值被一对括号包住时去掉这对括号
        static string StripParentheses(string value)
        {
            if (value.Length < 2 || value[0] != '(' || value[value.Length - 1] != ')')
                return value;

            int depth = 0;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '(')
                    depth++;
                else if (value[i] == ')')
                {
                    depth--;
                    //第一个括号在末尾之前就闭合了，如 "(a)(b)"
                    if (depth == 0 && i < value.Length - 1)
                        return value;
                }
            }
            return value.Substring(1, value.Length - 2).Trim();
        }

        /// <summary>
        /// 整数；带小数的文本取整数部分，无法解析时为 0。
        /// </summary>
        public static int ParseInt(string s)
        {
            if (string.IsNullOrEmpty(s))
                return 0;

            int i;
            if (int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return i;

            return (int)ParseFloat(s);
        }

        /// <summary>
        /// 浮点数（小数点为 '.'），无法解析时为 0。
        /// </summary>
        public static float ParseFloat(string s)
        {
            if (string.IsNullOrEmpty(s))
                return 0;

            float f;
            if (float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                return f;
            return 0;
        }

        //取出文本中的各个分量："x,y,z" 或 "(x, y, z)"
        static float[] ParseComponents(string s)
        {
            if (string.IsNullOrEmpty(s))
                return new float[0];

            string t = s.Trim().TrimStart('(').TrimEnd(')');
            string[] arr = t.Split(',');
            float[] fs = new float[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                fs[i] = ParseFloat(arr[i]);
            }
            return fs;
        }

        static float At(float[] fs, int i)
        {
            return i < fs.Length ? fs[i] : 0;
        }

        /// <summary>
        /// 解析向量，接受 "x,y,z" 和 Unity ToString 的 "(x, y, z)"。T 可为 Vector2/3/4；缺的分量为 0。
        /// </summary>
        public static T ParseVector<T>(string s)
        {
            float[] fs = ParseComponents(s);
            object v;
            if (typeof(T) == typeof(Vector2))
                v = new Vector2(At(fs, 0), At(fs, 1));
            else if (typeof(T) == typeof(Vector4))
                v = new Vector4(At(fs, 0), At(fs, 1), At(fs, 2), At(fs, 3));
            else if (typeof(T) == typeof(Quaternion))
                v = ParseRotation(s);
            else
                v = new Vector3(At(fs, 0), At(fs, 1), At(fs, 2));
            return (T)v;
        }

        /// <summary>
        /// 解析旋转：四个分量为四元数 x,y,z,w；三个分量为欧拉角。接受有无括号两种写法；
        /// 空文本为 identity。
        /// </summary>
        public static Quaternion ParseRotation(string s)
        {
            float[] fs = ParseComponents(s);
            if (fs.Length >= 4)
                return new Quaternion(fs[0], fs[1], fs[2], fs[3]);
            if (fs.Length == 3)
                return Quaternion.Euler(fs[0], fs[1], fs[2]);
            return Quaternion.identity;
        }

        static string F(float f, string fmt)
        {
            return f.ToString(fmt, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "x,y,z"，没有括号。
        /// </summary>
        public static string Vector3ToString(Vector3 v, string fmt)
        {
            return F(v.x, fmt) + "," + F(v.y, fmt) + "," + F(v.z, fmt);
        }

        public static string GetToString(Vector3 v, string fmt)
        {
            return Vector3ToString(v, fmt);
        }

        /// <summary>
        /// "x,y,z,w"，ParseRotation 可读回。
        /// </summary>
        public static string GetToString(Quaternion q, string fmt)
        {
            return F(q.x, fmt) + "," + F(q.y, fmt) + "," + F(q.z, fmt) + "," + F(q.w, fmt);
        }

        /// <summary>
        /// 文本（UTF-8）的 MD5，小写十六进制。
        /// </summary>
        public static string MD5Encrypt(string s)
        {
            return MD5Encrypt(Encoding.UTF8.GetBytes(s == null ? "" : s));
        }

        public static string MD5Encrypt(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(bytes == null ? new byte[0] : bytes);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 名称中的所有整数，按出现顺序，如 "wall_inner_3,4" 得 {3, 4}。
        /// </summary>
        public static int[] GetNumberArray(string s)
        {
            if (string.IsNullOrEmpty(s))
                return new int[0];

            MatchCollection mc = Regex.Matches(s, @"\d+");
            int[] arr = new int[mc.Count];
            for (int i = 0; i < mc.Count; i++)
            {
                arr[i] = ParseInt(mc[i].Value);
            }
            return arr;
        }

        /// <summary>
        /// XML 文档的 UTF-8 字节（不带 BOM）。
        /// </summary>
        public static byte[] GetXMLByte(XmlDocument doc)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = new UTF8Encoding(false);
                settings.Indent = true;
                using (XmlWriter w = XmlWriter.Create(ms, settings))
                {
                    doc.Save(w);
                }
                return ms.ToArray();
            }
        }

        //--------------------------几何-------------------------//

        /// <summary>
        /// 沿方向 dir 把点 p 移动距离 d（dir 为零时不动）。
        /// </summary>
        public static Vector3 MovePointAlongDir(this Vector3 p, Vector3 dir, float d)
        {
            return p + dir.normalized * d;
        }

        /// <summary>
        /// 在平面（XY）内绕 c 逆时针旋转 deg 度。
        /// </summary>
        public static List<Vector3> RotateVS(List<Vector3> vs, float deg, Vector3 c)
        {
            if (vs == null)
                return null;

            Quaternion q = Quaternion.AngleAxis(deg, Vector3.forward);
            List<Vector3> list = new List<Vector3>();
            foreach (Vector3 v in vs)
            {
                list.Add(q * (v - c) + c);
            }
            return list;
        }

        public static Vector3[] RotateVS(Vector3[] vs, float deg, Vector3 c)
        {
            if (vs == null)
                return null;
            return RotateVS(new List<Vector3>(vs), deg, c).ToArray();
        }

        public static Vector3[] RotateVS(Vector2[] vs, float deg, Vector3 c)
        {
            if (vs == null)
                return null;

            List<Vector3> list = new List<Vector3>();
            foreach (Vector2 v in vs)
            {
                list.Add(new Vector3(v.x, v.y, 0));
            }
            return RotateVS(list, deg, c).ToArray();
        }

        /// <summary>
        /// 复制点表（新表，null 得 null）。
        /// </summary>
        public static List<Vector3> CopyVectorList(List<Vector3> vs)
        {
            return CopyVectorList(vs, 0);
        }

        /// <summary>
        /// 复制点表，每个点的 z 加上 zOffset。
        /// </summary>
        public static List<Vector3> CopyVectorList(List<Vector3> vs, float zOffset)
        {
            if (vs == null)
                return null;

            List<Vector3> list = new List<Vector3>(vs.Count);
            foreach (Vector3 v in vs)
            {
                list.Add(new Vector3(v.x, v.y, v.z + zOffset));
            }
            return list;
        }

        public static Vector3[] CopyVectorList(Vector3[] vs)
        {
            return CopyVectorList(vs, 0);
        }

        public static Vector3[] CopyVectorList(Vector3[] vs, float zOffset)
        {
            if (vs == null)
                return null;

            Vector3[] arr = new Vector3[vs.Length];
            for (int i = 0; i < vs.Length; i++)
            {
                arr[i] = new Vector3(vs[i].x, vs[i].y, vs[i].z + zOffset);
            }
            return arr;
        }

        public static List<Vector3> CopyVs(List<Vector3> vs)
        {
            return CopyVectorList(vs);
        }

        public static bool IsFloatEqual(float a, float b, float tol)
        {
            return Mathf.Abs(a - b) <= tol;
        }

        /// <summary>
        /// 以原点为圆心、半径 r 的圆上 division 个点（XY 平面，z = 0），从 (r,0) 起逆时针。
        /// </summary>
        public static List<Vector3> GetCircularRing(float r, int division)
        {
            List<Vector3> list = new List<Vector3>();
            for (int i = 0; i < division; i++)
            {
                float a = Mathf.PI * 2 * i / division;
                list.Add(new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, 0));
            }
            return list;
        }

        /// <summary>
        /// 三角形 a,b,c 补成平行四边形 a,b,c,d（d = a + c - b，与 b 相对）。
        /// </summary>
        public static List<Vector3> TriangleToParallelogram(List<Vector3> tri)
        {
            List<Vector3> list = new List<Vector3>(tri);
            if (tri.Count == 3)
            {
                list.Add(tri[0] + tri[2] - tri[1]);
            }
            return list;
        }

        /// <summary>
        /// 翻转三角形绕序（交换每组的第 2、3 个下标），返回新数组。
        /// </summary>
        public static int[] ReverseMeshTriangles(int[] tris)
        {
            if (tris == null)
                return null;

            int[] r = new int[tris.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                r[i] = tris[i];
                r[i + 1] = tris[i + 2];
                r[i + 2] = tris[i + 1];
            }
            return r;
        }

        /// <summary>
        /// 包围盒的控制点：0-3 底面四角，4-7 顶面四角（与底面同序），8 中心，
        /// 9/10/11 为中心沿 x/y/z 到盒面的点（变换轴的端点）。
        /// </summary>
        public static Vector3[] GetBoundsVertices(Bounds b)
        {
            return GetBoundsVertices(b, false);
        }

        /// <summary>
        /// withFaces 为 true 时再加六个面的中心（12-17：+x,-x,+y,-y,+z,-z）。
        /// </summary>
        public static Vector3[] GetBoundsVertices(Bounds b, bool withFaces)
        {
            Vector3 mi = b.min;
            Vector3 ma = b.max;
            Vector3 c = b.center;
            List<Vector3> vs = new List<Vector3>();

            vs.Add(new Vector3(mi.x, mi.y, mi.z));
            vs.Add(new Vector3(ma.x, mi.y, mi.z));
            vs.Add(new Vector3(ma.x, mi.y, ma.z));
            vs.Add(new Vector3(mi.x, mi.y, ma.z));
            vs.Add(new Vector3(mi.x, ma.y, mi.z));
            vs.Add(new Vector3(ma.x, ma.y, mi.z));
            vs.Add(new Vector3(ma.x, ma.y, ma.z));
            vs.Add(new Vector3(mi.x, ma.y, ma.z));

            vs.Add(c);
            vs.Add(new Vector3(ma.x, c.y, c.z));
            vs.Add(new Vector3(c.x, ma.y, c.z));
            vs.Add(new Vector3(c.x, c.y, ma.z));

            if (withFaces)
            {
                vs.Add(new Vector3(ma.x, c.y, c.z));
                vs.Add(new Vector3(mi.x, c.y, c.z));
                vs.Add(new Vector3(c.x, ma.y, c.z));
                vs.Add(new Vector3(c.x, mi.y, c.z));
                vs.Add(new Vector3(c.x, c.y, ma.z));
                vs.Add(new Vector3(c.x, c.y, mi.z));
            }
            return vs.ToArray();
        }

        /// <summary>
        /// 包围盒在中心高度处的水平截面四角（XZ），逆时针。
        /// </summary>
        public static Vector3[] GetBoundsVerticesHalf(this Bounds b)
        {
            Vector3 mi = b.min;
            Vector3 ma = b.max;
            float y = b.center.y;
            return new Vector3[]
            {
                new Vector3(mi.x, y, mi.z),
                new Vector3(ma.x, y, mi.z),
                new Vector3(ma.x, y, ma.z),
                new Vector3(mi.x, y, ma.z)
            };
        }

        /// <summary>
        /// 用矩阵变换每个点，返回新数组（null 得 null）。
        /// </summary>
        public static Vector3[] MatrixVertices(Vector3[] vs, Matrix4x4 m)
        {
            if (vs == null)
                return null;

            Vector3[] r = new Vector3[vs.Length];
            for (int i = 0; i < vs.Length; i++)
            {
                r[i] = m.MultiplyPoint3x4(vs[i]);
            }
            return r;
        }

        /// <summary>
        /// 鼠标捕捉。依次：
        /// 1. 离某个顶点不到 tol：返回该顶点，v 和 h 都是它；
        /// 2. 与某个顶点 x 相差不到 tol（竖直对齐，v）或 y 相差不到 tol（水平对齐，h）：取对齐后的点；
        /// 3. 离某条边不到 tol：返回垂足，v、h 为 null；
        /// 4. 否则原样返回，v、h 为 null。
        /// VectorIndex.index 为顶点在其轮廓中的下标。
        /// </summary>
        public static Vector3 MouseCatch(Vector3 p, List<List<Vector3>> outlines, List<List<PolySegment>> segs, float tol, out VectorIndex v, out VectorIndex h)
        {
            v = null;
            h = null;
            if (outlines == null)
                return p;

            //1 顶点
            float best = tol;
            VectorIndex nearest = null;
            foreach (List<Vector3> vs in outlines)
            {
                if (vs == null)
                    continue;
                for (int i = 0; i < vs.Count; i++)
                {
                    float d = Dist2D(p, vs[i]);
                    if (d < best)
                    {
                        best = d;
                        nearest = new VectorIndex(vs[i], i);
                    }
                }
            }
            if (nearest != null)
            {
                v = nearest;
                h = nearest.Copy();
                Vector3 r = nearest.v;
                r.z = p.z;
                return r;
            }

            //2 轴向对齐
            Vector3 result = p;
            if (AlignToVertices(p, outlines, tol, out v, out h))
            {
                if (v != null)
                    result.x = v.v.x;
                if (h != null)
                    result.y = h.v.y;
                return result;
            }

            //3 边
            if (segs != null)
            {
                best = tol;
                bool found = false;
                foreach (List<PolySegment> list in segs)
                {
                    if (list == null)
                        continue;
                    foreach (PolySegment s in list)
                    {
                        Vector3 a = s.p0.v;
                        Vector3 b = s.p1.v;
                        a.z = p.z;
                        b.z = p.z;
                        float t;
                        Vector3 foot = GeometryLib.GetFootpoint(p, a, b, out t);
                        if (t < 0 || t > 1)
                            continue;
                        float d = Dist2D(p, foot);
                        if (d < best)
                        {
                            best = d;
                            result = foot;
                            found = true;
                        }
                    }
                }
                if (found)
                    return result;
            }
            return p;
        }

        /// <summary>
        /// 直线捕捉：新点与 last 保持水平或竖直（取鼠标偏离较小的方向），
        /// 另一分量再与附近顶点对齐（v 为竖直对齐的点，h 为水平对齐的点）。
        /// </summary>
        public static Vector3 CatchPositionStraight(Vector3 p, Vector3 last, List<List<Vector3>> outlines, float tol, out VectorIndex v, out VectorIndex h)
        {
            v = null;
            h = null;
            Vector3 r = p;
            VectorIndex av;
            VectorIndex ah;
            AlignToVertices(p, outlines, tol, out av, out ah);

            if (Mathf.Abs(p.x - last.x) <= Mathf.Abs(p.y - last.y))
            {
                //竖直线
                r.x = last.x;
                if (ah != null)
                {
                    r.y = ah.v.y;
                    h = ah;
                }
            }
            else
            {
                //水平线
                r.y = last.y;
                if (av != null)
                {
                    r.x = av.v.x;
                    v = av;
                }
            }
            return r;
        }

        //与最近的 x（竖直对齐）和 y（水平对齐）顶点对齐
        static bool AlignToVertices(Vector3 p, List<List<Vector3>> outlines, float tol, out VectorIndex v, out VectorIndex h)
        {
            v = null;
            h = null;
            if (outlines == null)
                return false;

            float bx = tol;
            float by = tol;
            foreach (List<Vector3> vs in outlines)
            {
                if (vs == null)
                    continue;
                for (int i = 0; i < vs.Count; i++)
                {
                    float dx = Mathf.Abs(p.x - vs[i].x);
                    float dy = Mathf.Abs(p.y - vs[i].y);
                    if (dx < bx)
                    {
                        bx = dx;
                        v = new VectorIndex(vs[i], i);
                    }
                    if (dy < by)
                    {
                        by = dy;
                        h = new VectorIndex(vs[i], i);
                    }
                }
            }
            return v != null || h != null;
        }

        static float Dist2D(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// 从 t 看向 target 的旋转；两点重合时保持 t 的旋转。
        /// </summary>
        public static Quaternion LookAtRotation(Transform t, Vector3 target)
        {
            Vector3 dir = target - t.position;
            if (dir.sqrMagnitude < 1e-10f)
                return t.rotation;
            return Quaternion.LookRotation(dir);
        }

        /// <summary>
        /// 包围盒八个角在相机屏幕上的外接矩形（像素）。
        /// </summary>
        public static Rect GetRenderInSceneRect(Camera cam, Bounds b)
        {
            Vector3[] vs = GetBoundsVertices(b);
            float xmin = float.MaxValue, ymin = float.MaxValue, xmax = float.MinValue, ymax = float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 sp = cam.WorldToScreenPoint(vs[i]);
                xmin = Mathf.Min(xmin, sp.x);
                ymin = Mathf.Min(ymin, sp.y);
                xmax = Mathf.Max(xmax, sp.x);
                ymax = Mathf.Max(ymax, sp.y);
            }
            return Rect.MinMaxRect(xmin, ymin, xmax, ymax);
        }

        //--------------------------场景-------------------------//

        /// <summary>
        /// InstanceID 为 id 的 GameObject，找不到时为 null。
        /// </summary>
        public static GameObject FindWithID(int id)
        {
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            {
                if (o.GetInstanceID() == id)
                    return (GameObject)o;
            }
            return null;
        }

        /// <summary>
        /// 文本先当作 InstanceID 查找，找不到再按物体名（GameObject.Find）查找。
        /// </summary>
        public static GameObject FindWithID(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            int i;
            if (int.TryParse(id.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            {
                GameObject go = FindWithID(i);
                if (go != null)
                    return go;
            }
            return GameObject.Find(id);
        }

        /// <summary>
        /// 由射线击中的子网格找出相关物体：obj 为击中的子物体，model 为向上第一个带 ModelData 的物体
        /// （没有时取根下的那一层），group 为 model 下包含 obj 的那一层（obj 直接在 model 下时就是 obj）；
        /// subIndex 为击中三角形所在的子网格（材质槽），subName 为子物体名。没有击中时全部为空。
        /// </summary>
        public static void FindRelevanceObjects(RaycastHit hit, out GameObject obj, out GameObject group, out GameObject model, out int subIndex, out string subName)
        {
            Collider c = hit.collider;
            FindRelevanceObjects(c, hit.triangleIndex, out obj, out group, out model, out subIndex, out subName);
        }

        public static void FindRelevanceObjects(MeshCollider mc, out GameObject obj, out GameObject group, out GameObject model, out int subIndex, out string subName)
        {
            FindRelevanceObjects(mc, -1, out obj, out group, out model, out subIndex, out subName);
        }

        static void FindRelevanceObjects(Collider c, int triangleIndex, out GameObject obj, out GameObject group, out GameObject model, out int subIndex, out string subName)
        {
            obj = null;
            group = null;
            model = null;
            subIndex = -1;
            subName = null;
            if (c == null)
                return;

            obj = c.gameObject;
            subName = obj.name;
            subIndex = SubMeshOfTriangle(c as MeshCollider, triangleIndex);

            //向上找带 ModelData 的物体
            Transform t = obj.transform;
            Transform m = null;
            for (Transform p = t; p != null; p = p.parent)
            {
                if (p.GetComponent("ModelData") != null)
                {
                    m = p;
                    break;
                }
            }
            if (m == null)
            {
                m = t;
                while (m.parent != null && m.parent.parent != null)
                    m = m.parent;
            }
            model = m.gameObject;

            Transform g = t;
            while (g.parent != null && g.parent != m)
                g = g.parent;
            group = g == m || g.parent == null ? obj : g.gameObject;
        }

        //三角形所在子网格；没有三角形信息时为 0
        static int SubMeshOfTriangle(MeshCollider mc, int triangleIndex)
        {
            if (mc == null || mc.sharedMesh == null || triangleIndex < 0)
                return 0;

            Mesh mesh = mc.sharedMesh;
            int start = 0;
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                int count = mesh.GetTriangles(i).Length / 3;
                if (triangleIndex < start + count)
                    return i;
                start += count;
            }
            return 0;
        }

        /// <summary>
        /// 按名字在整个子树中查找（深度优先，含自身），找不到为 null。
        /// </summary>
        public static Transform TransformFind(Transform t, string name)
        {
            if (t == null)
                return null;
            if (t.name == name)
                return t;
            foreach (Transform child in t)
            {
                Transform r = TransformFind(child, name);
                if (r != null)
                    return r;
            }
            return null;
        }

        /// <summary>
        /// 整个子树设为 layer。
        /// </summary>
        public static void FindChildSetLayer(Transform t, int layer)
        {
            if (t == null)
                return;
            t.gameObject.layer = layer;
            foreach (Transform child in t)
            {
                FindChildSetLayer(child, layer);
            }
        }

        /// <summary>
        /// 材质有该通道时设置反射立方体贴图。
        /// </summary>
        public static void SetCubemap(Cubemap cube, string channel, Material mat)
        {
            if (mat != null && !string.IsNullOrEmpty(channel) && mat.HasProperty(channel))
                mat.SetTexture(channel, cube);
        }

        /// <summary>
        /// 把包围盒的 12 条棱排入 DrawLine（点序同 GetBoundsVertices）。
        /// </summary>
        public static void DrawBoundLine(Vector3[] vs)
        {
            if (vs == null || vs.Length < 8)
                return;

            Color c = Color.white;
            for (int i = 0; i < 4; i++)
            {
                int n = (i + 1) % 4;
                DrawLine.Set(vs[i], vs[n], c);
                DrawLine.Set(vs[i + 4], vs[n + 4], c);
                DrawLine.Set(vs[i], vs[i + 4], c);
            }
        }

        /// <summary>
        /// 排入三根变换轴（中心 vs[8] 到 vs[9]/vs[10]/vs[11]，红绿蓝）。World 时轴端点改为沿世界轴、
        /// 长度不变，写回 vs 供拖动使用。
        /// </summary>
        public static void DrawAxisLine(ref Vector3[] vs, Space space)
        {
            if (vs == null || vs.Length < 12)
                return;

            Vector3 c = vs[8];
            if (space == Space.World)
            {
                vs[9] = c + Vector3.right * (vs[9] - c).magnitude;
                vs[10] = c + Vector3.up * (vs[10] - c).magnitude;
                vs[11] = c + Vector3.forward * (vs[11] - c).magnitude;
            }
            DrawLine.Set(c, vs[9], Color.red);
            DrawLine.Set(c, vs[10], Color.green);
            DrawLine.Set(c, vs[11], Color.blue);
        }

        /// <summary>
        /// 当前屏幕的 PNG 截图，按屏幕宽高比缩放到 width 宽（须在一帧渲染结束后调用）。
        /// </summary>
        public static byte[] ReadScreen(int width)
        {
            int sw = Screen.width;
            int sh = Screen.height;
            Texture2D tex = new Texture2D(sw, sh, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, sw, sh), 0, 0);
            tex.Apply();

            int height = Mathf.Max(1, (int)((float)width * sh / sw));
            Texture2D scaled = ScaleTex(tex, width, height);
            byte[] png = scaled.EncodeToPNG();
            UnityEngine.Object.Destroy(tex);
            if (scaled != tex)
                UnityEngine.Object.Destroy(scaled);
            return png;
        }

        /// <summary>
        /// 双线性缩放成 width x height 的新贴图。
        /// </summary>
        public static Texture2D ScaleTex(Texture2D src, int width, int height)
        {
            Texture2D dst = new Texture2D(width, height, TextureFormat.RGB24, false);
            Color[] pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                float v = height > 1 ? (float)y / (height - 1) : 0.5f;
                for (int x = 0; x < width; x++)
                {
                    float u = width > 1 ? (float)x / (width - 1) : 0.5f;
                    pixels[y * width + x] = src.GetPixelBilinear(u, v);
                }
            }
            dst.SetPixels(pixels);
            dst.Apply();
            return dst;
        }

        //--------------------------界面布局-------------------------//

        /// <summary>
        /// 弧上 n 个位置：以 +y 为中线，左右对称地张开 angle 度，半径 radius；一个时在正上方。
        /// </summary>
        public static List<Vector2> GetPosotion(int n, float angle, float radius)
        {
            List<Vector2> list = new List<Vector2>();
            if (n <= 0)
                return list;

            float step = n > 1 ? angle / (n - 1) : 0;
            float start = 90f + (n > 1 ? angle * 0.5f : 0);
            for (int i = 0; i < n; i++)
            {
                float a = (start - step * i) * Mathf.Deg2Rad;
                list.Add(new Vector2(Mathf.Cos(a) * radius, Mathf.Sin(a) * radius));
            }
            return list;
        }

        /// <summary>
        /// 网格中第 i 格的位置：每行 cols 格，每页 cols*rows 格（换页后从头排），
        /// 向右 x 增加，向下 y 减小。
        /// </summary>
        public static Vector2 GetRank(int i, Vector2 cell, int cols, int rows, float gapX, float gapY)
        {
            int perPage = Mathf.Max(1, cols * rows);
            int k = i % perPage;
            int col = cols > 0 ? k % cols : 0;
            int row = cols > 0 ? k / cols : k;
            return new Vector2(col * (cell.x + gapX), -row * (cell.y + gapY));
        }

        /// <summary>
        /// 页码窗口：长 len，尽量让 cur 居中，限制在 1..total 内。
        /// </summary>
        public static void GetPageRange(int cur, int total, int len, ref int start, ref int end)
        {
            if (total < 1)
            {
                start = 1;
                end = 0;
                return;
            }
            len = Mathf.Max(1, len);
            cur = Mathf.Clamp(cur, 1, total);
            start = cur - (len - 1) / 2;
            if (start < 1)
                start = 1;
            end = start + len - 1;
            if (end > total)
            {
                end = total;
                start = Mathf.Max(1, end - len + 1);
            }
        }

        /// <summary>
        /// 生成页码按钮：当前页两侧各 mode 个，当前页用 selected，其它用 normal，名字为页码。
        /// firstNumber 为第一个按钮的页码。
        /// </summary>
        public static IEnumerable<GameObject> SetPageCodes(int cur, int num, int mode, GameObject normal, GameObject selected, out int firstNumber)
        {
            int start = 1;
            int end = 0;
            GetPageRange(cur, num, mode * 2 + 1, ref start, ref end);
            firstNumber = start;

            List<GameObject> list = new List<GameObject>();
            for (int i = start; i <= end; i++)
            {
                GameObject prefab = i == cur ? selected : normal;
                if (prefab == null)
                    continue;
                GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
                go.name = i.ToString();
                list.Add(go);
            }
            return list;
        }

        public static Color RandomColor()
        {
            return new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
        }
    }
}
