// Part of the stand-in for the Unity engine: BoxCollider (center, size; raycasts in the object's space).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = toLocal.MultiplyVector(ray.direction);
            if (!PhysicsMath.IsFinite(o) || !PhysicsMath.IsFinite(d))
                return false;
            Vector3 half = new Vector3(System.Math.Abs(m_Size.x), System.Math.Abs(m_Size.y), System.Math.Abs(m_Size.z)) * 0.5f;
            float t;
            Vector3 n;
            // the local parameter t is the world distance: the map is affine and the world direction is unit
            if (!PhysicsMath.RayBox(o, d, m_Center - half, m_Center + half, out t, out n) || t > maxDistance)
                return false;
            hit = RaycastHit.Make(this, ray.origin + ray.direction * t, PhysicsMath.NormalToWorld(toLocal, n), t);
            return true;
        }

        internal override Bounds WorldBounds()
        {
            return PhysicsMath.TransformBounds(transform.localToWorldMatrix, new Bounds(m_Center, m_Size));
        }
    }
}
