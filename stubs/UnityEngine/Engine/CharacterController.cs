// Part of the stand-in for the Unity engine: CharacterController, a capsule along y that Move slides
// through the scene: it stops at colliders in its path (rays from the capsule's bottom, middle and top
// toward the motion), slides along what it meets, and reports the contact flags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;
        private float m_Height = 2f;
        /// <summary>
        /// In this stub the step offset only sets where SweepSides places its upper and lower rays.
        /// Move never climbs anything, whereas Unity's controller steps up onto obstacles lower
        /// than stepOffset.
        /// </summary>
        private float m_StepOffset = 0.3f;
        private float m_SkinWidth = 0.08f;
        private CollisionFlags m_Flags;
        private Vector3 m_Velocity;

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

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// Moves the transform by motion unless colliders block the way; returns what was touched.
        /// Each blocking hit goes to OnControllerColliderHit on this object's behaviours.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            List<ControllerColliderHit> contacts = new List<ControllerColliderHit>();

            Vector3 horizontal = new Vector3(motion.x, 0f, motion.z);
            Vector3 pos = start;
            // two passes: the second slides along the wall the first met
            for (int pass = 0; pass < 2 && horizontal.magnitude > 1e-6f; pass++)
            {
                RaycastHit hit;
                if (!SweepSides(pos, horizontal, out hit))
                {
                    pos += horizontal;
                    break;
                }
                flags |= CollisionFlags.Sides;
                contacts.Add(new ControllerColliderHit(this, hit, horizontal));
                Vector3 dir = horizontal.normalized;
                float allowed = Math.Max(0f, hit.distance - Radius() - m_SkinWidth);
                pos += dir * allowed;
                Vector3 rest = horizontal - dir * allowed;
                // Every side hit is handled the same way here, whatever its slope. Unity's
                // controller also checks slopeLimit and walks up gentle slopes instead of sliding
                // along them.
                Vector3 n = new Vector3(hit.normal.x, 0f, hit.normal.z);
                if (n.magnitude < 1e-6f)
                    break;
                n = n.normalized;
                horizontal = rest - n * Vector3.Dot(rest, n);
            }

            // Vertical motion is tested with a single ray from the capsule's middle. A ledge under
            // only part of the capsule's footprint is therefore missed, while Unity sweeps the
            // whole capsule.
            if (motion.y != 0f)
            {
                Vector3 dirY = motion.y < 0f ? Vector3.down : Vector3.up;
                float half = HalfHeight();
                Vector3 middle = pos + WorldCenterOffset();
                RaycastHit hit;
                if (Physics.Cast(new Ray(middle, dirY), out hit, half + Math.Abs(motion.y) + m_SkinWidth, Physics.DefaultRaycastLayers, false, this)
                    && hit.distance - half < Math.Abs(motion.y) + m_SkinWidth)
                {
                    flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                    contacts.Add(new ControllerColliderHit(this, hit, motion));
                    float allowed = Math.Max(0f, hit.distance - half);
                    pos += dirY * Math.Min(allowed, Math.Abs(motion.y));
                }
                else
                {
                    pos += dirY * Math.Abs(motion.y);
                }
            }

            transform.position = pos;
            m_Flags = flags;
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f ? (pos - start) / dt : Vector3.zero;
            foreach (ControllerColliderHit contact in contacts)
                EngineMessage.Send(gameObject, "OnControllerColliderHit", contact);
            return flags;
        }

        private float Radius()
        {
            Vector3 s = LossyScale();
            return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
        }

        private float HalfHeight()
        {
            return Math.Abs(m_Height * LossyScale().y) * 0.5f;
        }

        private Vector3 LossyScale()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            return new Vector3(PhysicsMath.AxisScale(m, 0), PhysicsMath.AxisScale(m, 1), PhysicsMath.AxisScale(m, 2));
        }

        private Vector3 WorldCenterOffset()
        {
            return transform.localToWorldMatrix.MultiplyVector(m_Center);
        }

        /// The nearest collider met by rays from the bottom, middle and top of the capsule along motion.
        private bool SweepSides(Vector3 pos, Vector3 motion, out RaycastHit nearest)
        {
            nearest = new RaycastHit();
            bool found = false;
            float reach = motion.magnitude + Radius() + m_SkinWidth;
            Vector3 dir = motion.normalized;
            Vector3 middle = pos + WorldCenterOffset();
            float offset = Math.Max(0f, HalfHeight() - Math.Max(Radius(), m_StepOffset));
            Vector3[] origins = { middle, middle + Vector3.up * offset, middle - Vector3.up * offset };
            foreach (Vector3 o in origins)
            {
                RaycastHit hit;
                if (Physics.Cast(new Ray(o, dir), out hit, reach, Physics.DefaultRaycastLayers, false, this)
                    && (!found || hit.distance < nearest.distance))
                {
                    nearest = hit;
                    found = true;
                }
            }
            return found;
        }

        internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            return CapsuleShape.Raycast(this, m_Center, m_Radius, m_Height, 1, ray, maxDistance, out hit);
        }

        internal override Bounds WorldBounds()
        {
            return CapsuleShape.Bounds(this, m_Center, m_Radius, m_Height, 1);
        }
    }
}
