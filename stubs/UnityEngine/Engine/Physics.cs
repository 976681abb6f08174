// Part of the stand-in for the Unity engine: Physics raycasts against the enabled colliders of active
// objects on the layers in the mask (triggers included, as Unity 4's raycastsHitTriggers default), and the
// trigger stays of the physics step (overlapping world boxes; nothing is simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        /// <summary>
        /// Nothing assigns this field, so it stays true and every public Raycast overload hits
        /// trigger colliders. Unity instead lets scripts turn trigger hits off through a settable
        /// Physics property.
        /// </summary>
        private static bool s_RaycastsHitTriggers = true;

        // ---- Raycast(origin, direction ...) ----

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        // ---- Raycast(ray ...) ----

        public static bool Raycast(Ray ray)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float distance)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
        }

        /// The nearest hit within distance on the layers of layerMask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(ray, out hitInfo, distance, layerMask, s_RaycastsHitTriggers, null);
        }

        /// The mouse messages: triggers are hit whatever raycastsHitTriggers says.
        internal static bool RaycastIncludingTriggers(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(ray, out hitInfo, distance, layerMask, true, null);
        }

        internal static bool Cast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask, bool triggers, Collider ignore)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Candidates(ray, layerMask, triggers))
            {
                if (c == ignore)
                    continue;
                RaycastHit hit;
                if (c.RaycastShape(NormalRay(ray), distance, out hit) && hit.distance <= distance && hit.distance < best)
                {
                    best = hit.distance;
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        /// The physics step's trigger messages: a trigger collider and another collider whose world boxes
        /// overlap, one of them on a rigidbody and not both on the same one, each get OnTriggerStay(other).
        internal static void SendTriggerStays()
        {
            List<Collider> all = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = o as Collider;
                if (c != null && c.enabled && c.gameObject.activeInHierarchy)
                    all.Add(c);
            }
            foreach (Collider trigger in all.FindAll(c => c.isTrigger))
            {
                Rigidbody body = trigger.attachedRigidbody;
                foreach (Collider other in all)
                {
                    Rigidbody otherBody = other.attachedRigidbody;
                    // The touch test compares world axis-aligned bounds, so two colliders whose
                    // boxes overlap count as touching even where their shapes do not meet (for
                    // example, two spheres near the corners of their boxes). Unity tests the
                    // colliders' actual shapes.
                    if (other == trigger || (body == null && otherBody == null) || (body != null && body == otherBody) || !Overlap(trigger.bounds, other.bounds))
                        continue;
                    EngineMessage.Send(trigger.gameObject, "OnTriggerStay", other);
                    if (!other.isTrigger)
                        EngineMessage.Send(other.gameObject, "OnTriggerStay", trigger);
                }
            }
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        // ---- colliders ----

        private static Ray NormalRay(Ray ray)
        {
            return new Ray(ray.origin, ray.direction.normalized);
        }

        /// Enabled colliders of active objects whose layer is in the mask (bit layer & 31, see LayerMask).
        internal static List<Collider> Candidates(Ray ray, int layerMask, bool triggers)
        {
            List<Collider> list = new List<Collider>();
            Object[] all = Object.FindObjectsOfType(typeof(Collider));
            if (all == null)
                return list;
            if (Vector3.Dot(ray.direction, ray.direction) == 0f)
                return list;
            foreach (Object o in all)
            {
                Collider c = o as Collider;
                if (c == null || !c.enabled)
                    continue;
                GameObject go = c.gameObject;
                if (go == null || !go.activeInHierarchy)
                    continue;
                if (!triggers && c.isTrigger)
                    continue;
                if (!LayerMask.Contains(layerMask, go.layer))
                    continue;
                list.Add(c);
            }
            return list;
        }
    }
}
