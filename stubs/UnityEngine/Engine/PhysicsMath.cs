// Part of the stand-in for the Unity engine: geometry behind the raycasts (boxes, spheres, capsules,
// triangles) and bounds through matrices.
using System;

namespace UnityEngine
{
    internal static class PhysicsMath
    {
        /// Slab test of the ray o + t d against the box [min, max]; t of entry and the entry face normal.
        /// False when the ray starts inside the box (Unity does not hit a convex shape from inside).
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            normal = Vector3.zero;
            t = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float mn = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float mx = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < mn || oa > mx)
                        return false;
                    continue;
                }
                float t1 = (mn - oa) / da;
                float t2 = (mx - oa) / da;
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
                }
                if (t2 < tMax)
                    tMax = t2;
                if (tMin > tMax)
                    return false;
            }
            if (tMin < 0f || tMax < 0f)
                return false;
            t = tMin;
            return true;
        }

        /// Nearest positive t of the ray against the sphere; false from inside.
        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d);
            float cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f)
                return false;
            if (b > 0f)
                return false;
            float disc = b * b - cc;
            if (disc < 0f)
                return false;
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0f;
        }

        /// Ray (d normalized) against the capsule of segment p0-p1 and radius r: t and normal.
        internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 p0, Vector3 p1, float r, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (DistancePointSegment(o, p0, p1) <= r)
                return false;
            float best = float.PositiveInfinity;
            Vector3 axis = p1 - p0;
            float len = axis.magnitude;
            if (len > 1e-6f)
            {
                Vector3 a = axis / len;
                // infinite cylinder around the axis
                Vector3 m = o - p0;
                Vector3 dp = d - a * Vector3.Dot(d, a);
                Vector3 mp = m - a * Vector3.Dot(m, a);
                float qa = Vector3.Dot(dp, dp);
                float qb = 2f * Vector3.Dot(dp, mp);
                float qc = Vector3.Dot(mp, mp) - r * r;
                if (qa > 1e-12f)
                {
                    float disc = qb * qb - 4f * qa * qc;
                    if (disc >= 0f)
                    {
                        float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                        if (tc >= 0f)
                        {
                            Vector3 p = o + d * tc;
                            float s = Vector3.Dot(p - p0, a);
                            if (s >= 0f && s <= len)
                                best = tc;
                        }
                    }
                }
            }
            float ts;
            if (RaySphere(o, d, p0, r, out ts) && ts < best)
                best = ts;
            if (RaySphere(o, d, p1, r, out ts) && ts < best)
                best = ts;
            if (float.IsPositiveInfinity(best))
                return false;
            t = best;
            Vector3 hit = o + d * t;
            normal = (hit - ClosestOnSegment(hit, p0, p1)).normalized;
            return true;
        }

        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l2 = Vector3.Dot(ab, ab);
            if (l2 < 1e-12f)
                return a;
            float s = Math.Max(0f, Math.Min(1f, Vector3.Dot(p - a, ab) / l2));
            return a + ab * s;
        }

        internal static float DistancePointSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            return (p - ClosestOnSegment(p, a, b)).magnitude;
        }

        /// The slack of a triangle's edges in RayTriangle, in barycentric weight.
        const float EdgeSlack = 1e-5f;

        /// Möller–Trumbore; hits the front face only (clockwise winding seen from the front, as Unity).
        /// u, v: weights of v1 and v2.
        internal static bool RayTriangle(Vector3 o, Vector3 d, Vector3 v0, Vector3 v1, Vector3 v2, out float t, out float u, out float v)
        {
            t = u = v = 0f;
            Vector3 e1 = v1 - v0;
            Vector3 e2 = v2 - v0;
            Vector3 n = Vector3.Cross(e1, e2);
            if (Vector3.Dot(n, d) >= 0f)
                return false;
            Vector3 p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-12f)
                return false;
            float inv = 1f / det;
            Vector3 s = o - v0;
            // The edges take a rounding's width (EdgeSlack), so a ray through an edge that two
            // triangles share hits one of them, as the engine's does, and falls through neither.
            u = Vector3.Dot(s, p) * inv;
            if (u < -EdgeSlack || u > 1f + EdgeSlack)
                return false;
            Vector3 q = Vector3.Cross(s, e1);
            v = Vector3.Dot(d, q) * inv;
            if (v < -EdgeSlack || u + v > 1f + EdgeSlack)
                return false;
            t = Vector3.Dot(e2, q) * inv;
            return t >= 0f;
        }

        /// The world AABB of a local box through the matrix (its 8 corners).
        internal static Bounds TransformBounds(Matrix4x4 m, Bounds local)
        {
            Vector3 c = local.center;
            Vector3 e = local.extents;
            Vector3 wc = m.MultiplyPoint3x4(c);
            // extents of the transformed box: |M| * e
            float ex = Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z;
            float ey = Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z;
            float ez = Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z;
            return new Bounds(wc, new Vector3(ex * 2f, ey * 2f, ez * 2f));
        }

        /// World normal of a local normal: the inverse transpose of localToWorld, i.e. worldToLocal transposed.
        internal static Vector3 NormalToWorld(Matrix4x4 worldToLocal, Vector3 n)
        {
            Vector3 w = new Vector3(
                worldToLocal.m00 * n.x + worldToLocal.m10 * n.y + worldToLocal.m20 * n.z,
                worldToLocal.m01 * n.x + worldToLocal.m11 * n.y + worldToLocal.m21 * n.z,
                worldToLocal.m02 * n.x + worldToLocal.m12 * n.y + worldToLocal.m22 * n.z);
            return w.normalized;
        }

        /// Length of a local axis through the matrix (the lossy scale on that axis).
        internal static float AxisScale(Matrix4x4 m, int axis)
        {
            Vector3 col = axis == 0 ? new Vector3(m.m00, m.m10, m.m20) : axis == 1 ? new Vector3(m.m01, m.m11, m.m21) : new Vector3(m.m02, m.m12, m.m22);
            return col.magnitude;
        }

        internal static bool IsFinite(Vector3 v)
        {
            return !(float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z) || float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z));
        }
    }
}
