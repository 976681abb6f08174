// Part of the stand-in for the Unity engine: TerrainCollider (its TerrainData; raycasts meet the height field
// by stepping along the ray).
namespace UnityEngine
{
    public sealed class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }

        internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            TerrainData data = terrainData;
            if (data == null)
                return false;
            Vector3 origin = transform.position;
            Vector3 size = data.size;
            Bounds b = WorldBounds();
            float tEnter;
            Vector3 n;
            float start = 0f;
            if (!b.Contains(ray.origin))
            {
                if (!PhysicsMath.RayBox(ray.origin, ray.direction, b.min, b.max, out tEnter, out n))
                    return false;
                start = tEnter;
            }
            float end = System.Math.Min(maxDistance, start + size.magnitude * 2f);
            float step = System.Math.Max(0.01f, System.Math.Min(size.x, size.z) / System.Math.Max(1, data.heightmapResolution - 1) * 0.5f);
            float prev = start;
            float prevAbove = Above(data, origin, ray.GetPoint(start));
            for (float t = start + step; t <= end + step; t += step)
            {
                float tt = System.Math.Min(t, end);
                float above = Above(data, origin, ray.GetPoint(tt));
                if (prevAbove >= 0f && above < 0f)
                {
                    // refine between prev and tt
                    float lo = prev, hi = tt;
                    for (int i = 0; i < 20; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (Above(data, origin, ray.GetPoint(mid)) >= 0f)
                            lo = mid;
                        else
                            hi = mid;
                    }
                    Vector3 p = ray.GetPoint(hi);
                    hit = RaycastHit.Make(this, p, Normal(data, origin, p), hi);
                    return true;
                }
                prev = tt;
                prevAbove = above;
                if (tt >= end)
                    break;
            }
            return false;
        }

        private static float Above(TerrainData data, Vector3 origin, Vector3 p)
        {
            Vector3 s = data.size;
            float nx = s.x != 0f ? (p.x - origin.x) / s.x : 0f;
            float nz = s.z != 0f ? (p.z - origin.z) / s.z : 0f;
            if (nx < 0f || nx > 1f || nz < 0f || nz > 1f)
                return 1f;
            return p.y - (origin.y + data.GetInterpolatedHeight(nx, nz));
        }

        private static Vector3 Normal(TerrainData data, Vector3 origin, Vector3 p)
        {
            Vector3 s = data.size;
            float e = System.Math.Max(0.01f, s.x / System.Math.Max(1, data.heightmapResolution - 1));
            float hx0 = Height(data, origin, p.x - e, p.z), hx1 = Height(data, origin, p.x + e, p.z);
            float hz0 = Height(data, origin, p.x, p.z - e), hz1 = Height(data, origin, p.x, p.z + e);
            return new Vector3(hx0 - hx1, 2f * e, hz0 - hz1).normalized;
        }

        private static float Height(TerrainData data, Vector3 origin, float x, float z)
        {
            Vector3 s = data.size;
            return data.GetInterpolatedHeight(s.x != 0f ? (x - origin.x) / s.x : 0f, s.z != 0f ? (z - origin.z) / s.z : 0f);
        }

        internal override Bounds WorldBounds()
        {
            TerrainData data = terrainData;
            if (data == null)
                return new Bounds(transform.position, Vector3.zero);
            Vector3 s = data.size;
            return new Bounds(transform.position + s * 0.5f, new Vector3(s.x, System.Math.Max(s.y, 0.01f), s.z));
        }
    }
}
