// Part of the stand-in for the Unity engine: the capsule shape of CharacterController.
namespace UnityEngine
{
    /// The world segment and radius of a capsule given in an object's space (shared with CharacterController).
    internal static class CapsuleShape
    {
        internal static void World(Component c, Vector3 center, float radius, float height, int direction, out Vector3 p0, out Vector3 p1, out float r)
        {
            Matrix4x4 m = c.transform.localToWorldMatrix;
            int a = direction < 0 || direction > 2 ? 1 : direction;
            float s0 = PhysicsMath.AxisScale(m, (a + 1) % 3);
            float s1 = PhysicsMath.AxisScale(m, (a + 2) % 3);
            float sa = PhysicsMath.AxisScale(m, a);
            r = System.Math.Abs(radius) * System.Math.Max(s0, s1);
            float halfWorld = System.Math.Abs(height) * 0.5f * sa;
            float seg = System.Math.Max(0f, halfWorld - r);
            Vector3 wc = m.MultiplyPoint3x4(center);
            Vector3 axis = m.MultiplyVector(new Vector3(a == 0 ? 1f : 0f, a == 1 ? 1f : 0f, a == 2 ? 1f : 0f));
            axis = axis.magnitude > 1e-12f ? axis.normalized : Vector3.up;
            p0 = wc - axis * seg;
            p1 = wc + axis * seg;
        }

        internal static bool Raycast(Collider c, Vector3 center, float radius, float height, int direction, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 p0, p1;
            float r;
            World(c, center, radius, height, direction, out p0, out p1, out r);
            float t;
            Vector3 n;
            if (!PhysicsMath.RayCapsule(ray.origin, ray.direction, p0, p1, r, out t, out n) || t > maxDistance)
                return false;
            hit = RaycastHit.Make(c, ray.origin + ray.direction * t, n, t);
            return true;
        }

        internal static Bounds Bounds(Component c, Vector3 center, float radius, float height, int direction)
        {
            Vector3 p0, p1;
            float r;
            World(c, center, radius, height, direction, out p0, out p1, out r);
            Vector3 min = new Vector3(System.Math.Min(p0.x, p1.x) - r, System.Math.Min(p0.y, p1.y) - r, System.Math.Min(p0.z, p1.z) - r);
            Vector3 max = new Vector3(System.Math.Max(p0.x, p1.x) + r, System.Math.Max(p0.y, p1.y) + r, System.Math.Max(p0.z, p1.z) + r);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
