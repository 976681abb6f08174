// Part of the stand-in for the Unity engine: the player loop's steps of this part: at the start of each
// frame the Animations and the mouse messages (OnMouseDown/Drag/Up/Over/Enter/Exit, raycast from
// Camera.main); after each FixedUpdate the trigger stays (Physics); after LateUpdate the cameras'
// OnPostRender and OnRenderImage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        private static GameObject s_MouseOver;
        private static GameObject s_MouseDown;
        private static RenderTexture s_ImageSource;
        private static RenderTexture s_ImageDestination;

        static partial void AfterFixedUpdate()
        {
            Physics.SendTriggerStays();
        }

        /// After LateUpdate: every enabled camera, by depth, "renders": its behaviours get OnPostRender
        /// (and OnRenderImage(source, destination) when they have it).
        static partial void PostRender()
        {
            List<Camera> cameras = Camera.EnabledCameras();
            // stable sort by depth
            List<KeyValuePair<int, Camera>> order = new List<KeyValuePair<int, Camera>>();
            for (int i = 0; i < cameras.Count; i++)
                order.Add(new KeyValuePair<int, Camera>(i, cameras[i]));
            order.Sort(delegate (KeyValuePair<int, Camera> a, KeyValuePair<int, Camera> b)
            {
                int c = a.Value.depth.CompareTo(b.Value.depth);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            foreach (KeyValuePair<int, Camera> pair in order)
            {
                Camera cam = pair.Value;
                if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy)
                    continue;
                SendPostRender(cam);
            }
        }

        internal static void SendPostRender(Camera cam)
        {
            Camera previous = Camera.current;
            Camera.current = cam;
            try
            {
                EngineMessage.Send(cam.gameObject, "OnPostRender");
                if (HasImageEffect(cam.gameObject))
                {
                    int w = Math.Max(1, (int)cam.pixelWidth);
                    int h = Math.Max(1, (int)cam.pixelHeight);
                    if (s_ImageSource == null || s_ImageSource.width != w || s_ImageSource.height != h)
                    {
                        s_ImageSource = new RenderTexture(w, h, 24);
                        s_ImageDestination = new RenderTexture(w, h, 24);
                    }
                    EngineMessage.Send(cam.gameObject, "OnRenderImage", s_ImageSource, s_ImageDestination);
                }
            }
            finally
            {
                Camera.current = previous;
            }
        }

        private static bool HasImageEffect(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ((object)b != null && !b.destroyed && b.isOn && EngineMessage.Find(b.GetType(), "OnRenderImage", 2) != null)
                    return true;
            }
            return false;
        }

        /// Start of each frame: the playing Animations advance (see Animation), then the object under the mouse (a raycast of Camera.main through
        /// Input.mousePosition, on the camera's culling mask less Ignore Raycast) gets OnMouseEnter /
        /// OnMouseOver / OnMouseExit; a left press on it sends OnMouseDown, holding sends OnMouseDrag to
        /// the pressed object, and the release sends OnMouseUp (and OnMouseUpAsButton over it).
        static partial void BeforeUpdate()
        {
            Animation.UpdateAll(Time.deltaTime);
            DispatchMouse();
        }

        private static void DispatchMouse()
        {
            GameObject hover = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector3 mouse = Input.mousePosition;
                Rect r = cam.pixelRect;
                if (mouse.x >= r.x && mouse.x <= r.x + r.width && mouse.y >= r.y && mouse.y <= r.y + r.height)
                {
                    Ray ray = cam.ScreenPointToRay(mouse);
                    int mask = cam.cullingMask & ~(1 << 2);
                    RaycastHit hit;
                    if (Physics.RaycastIncludingTriggers(ray, out hit, cam.farClipPlane - cam.nearClipPlane, mask))
                        hover = hit.collider.gameObject;
                }
            }

            if ((object)s_MouseOver != null && s_MouseOver == null)
                s_MouseOver = null;
            if ((object)s_MouseDown != null && s_MouseDown == null)
                s_MouseDown = null;

            if (hover != s_MouseOver)
            {
                if (s_MouseOver != null)
                    EngineMessage.Send(s_MouseOver, "OnMouseExit");
                s_MouseOver = hover;
                if (hover != null)
                    EngineMessage.Send(hover, "OnMouseEnter");
            }
            if (s_MouseOver != null)
                EngineMessage.Send(s_MouseOver, "OnMouseOver");

            if (Input.GetMouseButtonDown(0))
            {
                s_MouseDown = s_MouseOver;
                if (s_MouseDown != null)
                    EngineMessage.Send(s_MouseDown, "OnMouseDown");
            }
            else if (s_MouseDown != null && Input.GetMouseButton(0))
            {
                EngineMessage.Send(s_MouseDown, "OnMouseDrag");
            }

            if (Input.GetMouseButtonUp(0) && s_MouseDown != null)
            {
                GameObject down = s_MouseDown;
                s_MouseDown = null;
                if (down != null)
                {
                    EngineMessage.Send(down, "OnMouseUp");
                    if (down == s_MouseOver)
                        EngineMessage.Send(down, "OnMouseUpAsButton");
                }
            }
        }
    }
}
