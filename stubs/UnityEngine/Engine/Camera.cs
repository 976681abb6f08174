// Part of the stand-in for the Unity engine: Camera (state and projection math; Render draws nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float m_FieldOfView = 60f;
        private bool m_Orthographic;
        private float m_OrthographicSize = 5f;
        private float m_NearClipPlane = 0.3f;
        private float m_FarClipPlane = 1000f;
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        private float m_Aspect = -1f;
        private int m_CullingMask = -1;
        private float m_Depth;
        private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        /// <summary>
        /// Nothing in this class assigns this private field, so it stays null. As a result,
        /// pixelRect, aspect and every point conversion always use the Screen size. Unity's Camera
        /// instead lets a render texture be set through targetTexture.
        /// </summary>
        private RenderTexture m_TargetTexture;

        /// The camera whose OnPostRender messages are being sent, as Unity's Camera.current.
        public static Camera current { get; internal set; }

        /// The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in EnabledCameras())
                {
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                    if (first == null)
                        first = c;
                }
                // Falling back to the first enabled camera when none is tagged MainCamera differs
                // from Unity, whose Camera.main gives null in that case.
                return first;
            }
        }

        public static Camera[] allCameras
        {
            get { return EnabledCameras().ToArray(); }
        }

        /// Enabled cameras on active objects, in the order the scene holds them.
        internal static List<Camera> EnabledCameras()
        {
            List<Camera> list = new List<Camera>();
            Object[] all = Object.FindObjectsOfType(typeof(Camera));
            if (all == null)
                return list;
            foreach (Object o in all)
            {
                Camera c = o as Camera;
                if (c != null && c.enabled && c.gameObject.activeInHierarchy)
                    list.Add(c);
            }
            return list;
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        /// Unity 4 name of fieldOfView.
        public float fov
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// Unity 4 name of orthographic.
        public bool isOrthoGraphic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        /// Normalized viewport rectangle (0..1 of the screen or target texture).
        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        /// The viewport rectangle in pixels.
        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth();
                float h = TargetHeight();
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
            set
            {
                float w = TargetWidth();
                float h = TargetHeight();
                m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public float pixelWidth
        {
            get { return pixelRect.width; }
        }

        public float pixelHeight
        {
            get { return pixelRect.height; }
        }

        /// Width / height of the pixel rectangle unless set.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                    return m_Aspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        private float TargetWidth()
        {
            if (m_TargetTexture != null)
                return m_TargetTexture.width;
            return Screen.width > 0 ? Screen.width : 1;
        }

        private float TargetHeight()
        {
            if (m_TargetTexture != null)
                return m_TargetTexture.height;
            return Screen.height > 0 ? Screen.height : 1;
        }

        // ---- conversions between world, screen and viewport ----

        /// Camera-space x, y (z toward the viewer) at depth d in front of the camera for a
        /// normalized device position (-1..1).
        private Vector3 CameraSpacePoint(float ndcX, float ndcY, float d)
        {
            if (m_Orthographic)
            {
                float h = m_OrthographicSize;
                return new Vector3(ndcX * h * aspect, ndcY * h, -d);
            }
            float tan = (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
            return new Vector3(ndcX * d * tan * aspect, ndcY * d * tan, -d);
        }

        private Vector3 CameraToWorld(Vector3 c)
        {
            Vector3 right = transform.rotation * new Vector3(1f, 0f, 0f);
            Vector3 up = transform.rotation * new Vector3(0f, 1f, 0f);
            Vector3 fwd = transform.rotation * new Vector3(0f, 0f, 1f);
            return transform.position + right * c.x + up * c.y - fwd * c.z;
        }

        private Vector3 WorldToCamera(Vector3 p)
        {
            Vector3 right = transform.rotation * new Vector3(1f, 0f, 0f);
            Vector3 up = transform.rotation * new Vector3(0f, 1f, 0f);
            Vector3 fwd = transform.rotation * new Vector3(0f, 0f, 1f);
            Vector3 d = p - transform.position;
            return new Vector3(Vector3.Dot(d, right), Vector3.Dot(d, up), -Vector3.Dot(d, fwd));
        }

        /// x, y in pixels, z = distance from the camera along its forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        /// x, y in 0..1 of the camera rect, z = distance from the camera along its forward axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = WorldToCamera(position);
            float d = -c.z;
            float nx, ny;
            if (m_Orthographic)
            {
                float h = m_OrthographicSize;
                nx = c.x / (h * aspect);
                ny = c.y / h;
            }
            else
            {
                float tan = (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
                float w = d == 0f ? 1e-7f : d;
                nx = c.x / (w * tan * aspect);
                ny = c.y / (w * tan);
            }
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, d);
        }

        /// x, y in pixels, z = distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = CameraSpacePoint(position.x * 2f - 1f, position.y * 2f - 1f, position.z);
            return CameraToWorld(c);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float w = r.width != 0f ? r.width : 1f;
            float h = r.height != 0f ? r.height : 1f;
            return new Vector3((position.x - r.x) / w, (position.y - r.y) / h, position.z);
        }

        /// A ray from the near clip plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float nx = position.x * 2f - 1f;
            float ny = position.y * 2f - 1f;
            Vector3 origin = CameraToWorld(CameraSpacePoint(nx, ny, m_NearClipPlane));
            Vector3 dir;
            if (m_Orthographic)
                dir = transform.rotation * new Vector3(0f, 0f, 1f);
            else
                dir = CameraToWorld(CameraSpacePoint(nx, ny, 1f)) - transform.position;
            return new Ray(origin, dir.normalized);
        }

        /// Draws nothing; sends OnPostRender to the camera's behaviours as a real render would.
        public void Render()
        {
            PlayerLoop.SendPostRender(this);
        }
    }
}
