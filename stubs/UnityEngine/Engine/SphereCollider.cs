// Part of the stand-in for the Unity engine: SphereCollider (center, radius; scaled by the largest axis).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        private void World(out Vector3 c, out float r)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            c = m.MultiplyPoint3x4(m_Center);
            float s = System.Math.Max(PhysicsMath.AxisScale(m, 0), System.Math.Max(PhysicsMath.AxisScale(m, 1), PhysicsMath.AxisScale(m, 2)));
            r = System.Math.Abs(m_Radius) * s;
        }

        internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c;
            float r;
            World(out c, out r);
            float t;
            if (!PhysicsMath.RaySphere(ray.origin, ray.direction, c, r, out t) || t > maxDistance)
                return false;
            Vector3 p = ray.origin + ray.direction * t;
            hit = RaycastHit.Make(this, p, (p - c).normalized, t);
            return true;
        }

        internal override Bounds WorldBounds()
        {
            Vector3 c;
            float r;
            World(out c, out r);
            return new Bounds(c, new Vector3(r * 2f, r * 2f, r * 2f));
        }
    }
}
