// Part of the stand-in for the Unity engine: Collider, the base of the shapes that Physics raycasts test.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// The rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        /// World-space axis-aligned box around the shape.
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        /// The nearest hit of the ray on this collider within maxDistance (enabled or not, as Unity).
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (Vector3.Dot(ray.direction, ray.direction) == 0f)
                return false;
            Ray r = new Ray(ray.origin, ray.direction.normalized);
            RaycastHit hit;
            if (RaycastShape(r, maxDistance, out hit) && hit.distance <= maxDistance)
            {
                hitInfo = hit;
                return true;
            }
            return false;
        }

        /// Shape test, ray direction normalized, in world space.
        internal virtual bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }
}
