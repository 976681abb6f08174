/*
 * Plane and space geometry used by the plan editor and the room builder: foot points and
 * distances to segments, polygon areas, centres of gravity and bounding rects, ear-clipping
 * triangulation of flat polygons, the projection of a vertical wall face into a flat plane,
 * segment intersection and ray-plane hits. Plan outlines lie in the XY plane.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    /// <summary>
    /// Holds no state; every helper is a pure function of its arguments, and the plan helpers take
    /// their geometry from x and y.
    /// </summary>
    public static class GeometryLib
    {
        /// <summary>
        /// p 到直线 a-b 的垂足；t 为垂足在 a→b 上的参数（0..1 在线段内，不截断）。a、b 重合时垂足为 a。
        /// </summary>
        public static Vector3 GetFootpoint(Vector3 p, Vector3 a, Vector3 b, out float t)
        {
            Vector3 ab = b - a;
            // l2 is the squared length of a-b; it is zero only when a and b coincide, and the
            // early return keeps the division below from being by zero.
            float l2 = Vector3.Dot(ab, ab);
            if (l2 <= 0)
            {
                t = 0;
                return a;
            }
            // Example: a=(0,0), b=(2,0), p=(3,1) gives ab=(2,0), l2=4, dot=6, t=1.5 and a foot of
            // (3,0), which lies beyond b because t is not clamped.
            t = Vector3.Dot(p - a, ab) / l2;
            return a + ab * t;
        }

        /// <summary>
        /// Returns the foot on the infinite line through a and b, so it can lie outside the
        /// segment.
        /// </summary>
        public static Vector3 GetFootpoint(Vector3 p, Vector3 a, Vector3 b)
        {
            float t;
            return GetFootpoint(p, a, b, out t);
        }

        /// <summary>
        /// 点到线段的距离（垂足在线段外时取到较近端点的距离）。
        /// </summary>
        public static float GetDistancePointToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            float t;
            Vector3 foot = GetFootpoint(p, a, b, out t);
            // With the example above, t=1.5 is greater than 1, so the result is |p-b| = 1.414
            // rather than the distance 1 to the unclamped foot.
            if (t < 0)
                return (p - a).magnitude;
            if (t > 1)
                return (p - b).magnitude;
            return (p - foot).magnitude;
        }

        /// <summary>
        /// XY 平面内的有向面积（逆时针为正）。
        /// </summary>
        public static float GetPolyArea(Vector3[] vs)
        {
            // Fewer than three points enclose no area.
            if (vs == null || vs.Length < 3)
                return 0;

            float s = 0;
            for (int i = 0; i < vs.Length; i++)
            {
                Vector3 a = vs[i];
                Vector3 b = vs[(i + 1) % vs.Length];
                // Shoelace term. For the unit square (0,0),(1,0),(1,1),(0,1), the terms are 0, 1,
                // 1 and 0, their sum is 2, and the area is 1, positive for this counter-clockwise
                // order.
                s += a.x * b.y - b.x * a.y;
            }
            return s * 0.5f;
        }

        /// <summary>
        /// 三角网格的表面积（空间三角形面积之和）。
        /// </summary>
        public static float GetSpacePolyArea(Vector3[] vs, int[] tris)
        {
            if (vs == null || tris == null)
                return 0;

            float s = 0;
            // Only whole triples are read, so one or two trailing indices are ignored; every index
            // must be valid in vs.
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = vs[tris[i]];
                Vector3 b = vs[tris[i + 1]];
                Vector3 c = vs[tris[i + 2]];
                // The cross product's magnitude is the parallelogram area and half of it is the
                // triangle area; taking the magnitude makes each triangle count positive whatever
                // its winding.
                s += Vector3.Cross(b - a, c - a).magnitude * 0.5f;
            }
            return s;
        }

        /// <summary>
        /// XY 平面多边形的面积重心（z 取各点平均）；面积为零时取各点平均。
        /// </summary>
        public static Vector3 GetPolyCentreOfGravity(Vector3[] vs)
        {
            if (vs == null || vs.Length == 0)
                return Vector3.zero;

            // The centroid does not change under translation, so working relative to the mean
            // gives the same point while keeping the products small for outlines far from the
            // origin.
            Vector3 mean = Mean(vs);
            float a = 0;
            float cx = 0;
            float cy = 0;
            for (int i = 0; i < vs.Length; i++)
            {
                Vector3 p = vs[i] - mean;
                Vector3 q = vs[(i + 1) % vs.Length] - mean;
                float cross = p.x * q.y - q.x * p.y;
                // a accumulates twice the signed area, so the usual cx/(6A) becomes cx/(3a) below;
                // for the unit square the offsets are ±0.5 and the result is the mean (0.5,0.5).
                a += cross;
                cx += (p.x + q.x) * cross;
                cy += (p.y + q.y) * cross;
            }
            // Collinear points, or fewer than three, give zero area and fall back to the vertex
            // mean; for example, two points return their midpoint.
            if (Mathf.Abs(a) < 1e-8f)
                return mean;

            return new Vector3(mean.x + cx / (3 * a), mean.y + cy / (3 * a), mean.z);
        }

        /// <summary>
        /// 空间（平面）多边形的面积重心：以第一个点做扇形三角化，按三角形面积加权；退化时取平均。
        /// </summary>
        public static Vector3 GetSpacePolyCenterOfGravity(Vector3[] vs)
        {
            if (vs == null || vs.Length == 0)
                return Vector3.zero;

            Vector3 sum = Vector3.zero;
            float total = 0;
            // Fan triangles from vs[0]; each triangle's centroid is weighted by its unsigned area,
            // and with fewer than three points no triangle is formed, so total stays 0.
            for (int i = 1; i + 1 < vs.Length; i++)
            {
                float area = Vector3.Cross(vs[i] - vs[0], vs[i + 1] - vs[0]).magnitude * 0.5f;
                sum += (vs[0] + vs[i] + vs[i + 1]) / 3f * area;
                total += area;
            }
            if (total < 1e-8f)
                return Mean(vs);
            return sum / total;
        }

        static Vector3 Mean(Vector3[] vs)
        {
            Vector3 s = Vector3.zero;
            foreach (Vector3 v in vs)
            {
                s += v;
            }
            // Divides by the count, so callers must pass a non-empty array; both public callers
            // check this first.
            return s / vs.Length;
        }

        /// <summary>
        /// XY 平面内的外接矩形。
        /// </summary>
        public static Rect GetPolygonRect(Vector3[] vs)
        {
            // An empty input gives a zero-size Rect at the origin.
            if (vs == null || vs.Length == 0)
                return new Rect();

            // Seeding with the first point avoids needing infinities as start values; a single
            // point yields a zero-size rect at that point.
            float xmin = vs[0].x, xmax = vs[0].x, ymin = vs[0].y, ymax = vs[0].y;
            foreach (Vector3 v in vs)
            {
                xmin = Mathf.Min(xmin, v.x);
                xmax = Mathf.Max(xmax, v.x);
                ymin = Mathf.Min(ymin, v.y);
                ymax = Mathf.Max(ymax, v.y);
            }
            return Rect.MinMaxRect(xmin, ymin, xmax, ymax);
        }

        /// <summary>
        /// 平面多边形（XY）的三角化（耳切法），返回顶点下标，每三个一组，绕向与多边形相同。
        /// 面积不超过 tol 的共线点不成三角形。
        /// </summary>
        public static int[] AnalyzeTriangle(Vector3[] vs, float tol)
        {
            List<int> result = new List<int>();
            if (vs == null || vs.Length < 3)
                return result.ToArray();

            // idx holds the vertices of the shrinking remaining polygon in outline order.
            List<int> idx = new List<int>();
            for (int i = 0; i < vs.Length; i++)
                idx.Add(i);

            // Multiplying by sign turns a clockwise outline into counter-clockwise terms, so a
            // convex corner always tests positive; a zero-area outline counts as
            // counter-clockwise.
            float sign = GetPolyArea(vs) >= 0 ? 1f : -1f;
            // Caps the number of passes at n² as a bound against looping forever.
            int guard = 0;
            while (idx.Count > 3 && guard < vs.Length * vs.Length)
            {
                guard++;
                bool clipped = false;
                for (int k = 0; k < idx.Count; k++)
                {
                    // Neighbours wrap around, so for k=0 the previous vertex is the last remaining
                    // one.
                    int ia = idx[(k + idx.Count - 1) % idx.Count];
                    int ib = idx[k];
                    int ic = idx[(k + 1) % idx.Count];
                    float cross = Cross2D(vs[ia], vs[ib], vs[ic]) * sign;

                    //共线点直接去掉
                    if (Mathf.Abs(cross) <= tol * tol)
                    {
                        // Cross2D is twice the triangle area and is compared to tol², for example
                        // 0.0001 when tol=0.01; the middle vertex is dropped without emitting a
                        // triangle and the scan restarts.
                        idx.RemoveAt(k);
                        clipped = true;
                        break;
                    }
                    // After the sign correction, a negative value marks a reflex corner, which
                    // cannot be an ear.
                    if (cross < 0)
                        continue;

                    // A corner is an ear only if no other remaining vertex lies in its triangle.
                    bool inside = false;
                    foreach (int j in idx)
                    {
                        if (j == ia || j == ib || j == ic)
                            continue;
                        // Vertices at the same position as a triangle corner are skipped, so
                        // duplicated points do not block an ear.
                        if (vs[j] == vs[ia] || vs[j] == vs[ib] || vs[j] == vs[ic])
                            continue;
                        // PointInTriangle uses >=, so a vertex lying on an edge also blocks the
                        // ear.
                        if (PointInTriangle(vs[j], vs[ia], vs[ib], vs[ic], sign))
                        {
                            inside = true;
                            break;
                        }
                    }
                    if (inside)
                        continue;

                    // Emitted in previous, current, next order, which keeps the outline's winding.
                    result.Add(ia);
                    result.Add(ib);
                    result.Add(ic);
                    // Removing the ear tip shortens idx, and the break restarts the scan from k=0
                    // on the next pass.
                    idx.RemoveAt(k);
                    clipped = true;
                    break;
                }
                //自交等情况：退而按扇形补齐
                if (!clipped)
                    break;
            }
            // The last three remaining vertices are emitted unless they are collinear within tol
            // (using an unsigned test).
            if (idx.Count == 3)
            {
                if (Mathf.Abs(Cross2D(vs[idx[0]], vs[idx[1]], vs[idx[2]])) > tol * tol)
                {
                    result.Add(idx[0]);
                    result.Add(idx[1]);
                    result.Add(idx[2]);
                }
            }
            else
            {
                // Reached only when more than three vertices remain after no ear was found or the
                // guard ran out; the rest is fanned from idx[0].
                for (int k = 1; k + 1 < idx.Count; k++)
                {
                    result.Add(idx[0]);
                    result.Add(idx[k]);
                    result.Add(idx[k + 1]);
                }
            }
            return result.ToArray();
        }

        static float Cross2D(Vector3 a, Vector3 b, Vector3 c)
        {
            // Twice the signed triangle area in XY, positive when a, b, c run counter-clockwise.
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        static bool PointInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c, float sign)
        {
            float d1 = Cross2D(a, b, p) * sign;
            float d2 = Cross2D(b, c, p) * sign;
            float d3 = Cross2D(c, a, p) * sign;
            // sign makes the test work for either winding; boundary points (a zero cross product)
            // count as inside.
            return d1 >= 0 && d2 >= 0 && d3 >= 0;
        }

        /// <summary>
        /// 把一个竖直（或任意平面）面上的点按原顺序投影到平面坐标 (u, v, 0)：
        /// 水平面（法线沿 z）直接取 (x, y)；其它面 u 沿面内的水平方向，v 沿面内朝上（-z）的方向。
        /// </summary>
        public static List<Vector3> ChangePlane_XX(List<Vector3> vs)
        {
            List<Vector3> list = new List<Vector3>();
            if (vs == null)
                return list;

            //Newell 法求法线
            Vector3 n = Vector3.zero;
            // Newell's sums give a normal whose direction follows the winding and whose length is
            // twice the area, even for slightly non-planar loops.
            for (int i = 0; i < vs.Count; i++)
            {
                Vector3 a = vs[i];
                Vector3 b = vs[(i + 1) % vs.Count];
                n.x += (a.y - b.y) * (a.z + b.z);
                n.y += (a.z - b.z) * (a.x + b.x);
                n.z += (a.x - b.x) * (a.y + b.y);
            }

            // Up is -z, matching the plan's height direction.
            Vector3 up = -Vector3.forward;
            Vector3 uAxis;
            Vector3 vAxis;
            // Degenerate loops (zero normal) and faces within about 8° of horizontal use plain x
            // and y.
            if (n.sqrMagnitude < 1e-12f || Mathf.Abs(n.normalized.z) > 0.99f)
            {
                uAxis = Vector3.right;
                vAxis = Vector3.up;
            }
            else
            {
                n = n.normalized;
                // uAxis is perpendicular to both the normal and up, so it is horizontal and lies
                // in the face; vAxis lies in the face at right angles to it.
                uAxis = Vector3.Cross(n, up).normalized;
                vAxis = Vector3.Cross(uAxis, n).normalized;
                if (Vector3.Dot(vAxis, up) < 0)
                {
                    vAxis = -vAxis;
                    uAxis = -uAxis;
                }
            }

            foreach (Vector3 p in vs)
            {
                // The coordinates are absolute projections onto the axes, not offsets from the
                // first point, and the point order is kept.
                list.Add(new Vector3(Vector3.Dot(p, uAxis), Vector3.Dot(p, vAxis), 0));
            }
            return list;
        }

        /// <summary>
        /// 线段 a1-a2 与 b1-b2（XY 平面）的交点：相交返回 1 并写入 hit；不相交返回 0；平行或共线返回 -1。
        /// </summary>
        public static int GetIntersection(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, ref Vector3 hit)
        {
            // d is the 2D cross product of the two directions; it is zero for parallel or
            // collinear segments and also when either segment has zero length.
            float d = (a2.x - a1.x) * (b2.y - b1.y) - (a2.y - a1.y) * (b2.x - b1.x);
            if (Mathf.Abs(d) < 1e-10f)
                return -1;

            // t is measured along a and u along b. For example, a=(0,0)-(2,0) and b=(1,-1)-(1,1)
            // give d=4, t=0.5 and u=0.5, so the hit is (1,0).
            float t = ((b1.x - a1.x) * (b2.y - b1.y) - (b1.y - a1.y) * (b2.x - b1.x)) / d;
            float u = ((b1.x - a1.x) * (a2.y - a1.y) - (b1.y - a1.y) * (a2.x - a1.x)) / d;
            // The range check is inclusive, so segments that only touch at an endpoint still count
            // as intersecting.
            if (t < 0 || t > 1 || u < 0 || u > 1)
                return 0;

            // hit takes its z by interpolating between a1 and a2.
            hit = a1 + (a2 - a1) * t;
            return 1;
        }

        /// <summary>
        /// 射线与过 p1、p2、p3 的平面的交点 {x, y, z}；平行或交点在射线起点之后时为 null。
        /// </summary>
        public static float[] GetRayProjectionPlane(Ray ray, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            // The normal is left unnormalized; collinear p1, p2, p3 give a zero normal, so denom
            // is zero and the result is null.
            Vector3 n = Vector3.Cross(p2 - p1, p3 - p1);
            float denom = Vector3.Dot(n, ray.direction);
            if (Mathf.Abs(denom) < 1e-10f)
                return null;

            // t is measured in units of ray.direction; t=0, meaning the origin lies on the plane,
            // is accepted.
            float t = Vector3.Dot(n, p1 - ray.origin) / denom;
            if (t < 0)
                return null;

            Vector3 hit = ray.origin + ray.direction * t;
            return new float[] { hit.x, hit.y, hit.z };
        }

        /// <summary>
        /// 点在多边形（XY）内或边上时返回 0，在外时返回它到轮廓的距离。
        /// </summary>
        public static float IsPolygonOuterArc(Vector3 p, Vector3[] vs, float tol)
        {
            if (vs == null || vs.Length == 0)
                return 0;

            float min = float.MaxValue;
            bool inside = false;
            // j trails i, so the closing edge from the last vertex to the first is included.
            for (int i = 0, j = vs.Length - 1; i < vs.Length; j = i++)
            {
                Vector3 a = vs[i];
                Vector3 b = vs[j];
                // The point and the edges are flattened to z=0, so only plan distance counts.
                Vector3 pa = new Vector3(p.x, p.y, 0);
                float d = GetDistancePointToSegment(pa, new Vector3(a.x, a.y, 0), new Vector3(b.x, b.y, 0));
                min = Mathf.Min(min, d);
                // Crossing-number test: an edge that straddles the horizontal line through p, with
                // its crossing to the right of p, toggles inside; the straddle check guarantees
                // that b.y differs from a.y.
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            // A point outside but within tol of the outline counts as on it and returns 0.
            if (inside || min <= tol)
                return 0;
            return min;
        }
    }
}
