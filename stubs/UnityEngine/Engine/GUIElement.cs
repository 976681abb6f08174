// Part of the stand-in for the Unity engine: GUIElement, the base of GUITexture and GUIText (nothing is drawn).
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
        /// True when the screen point lies in the element's pixel rectangle (see GetScreenRect).
        public bool HitTest(Vector3 screenPosition)
        {
            return GetScreenRect().Contains(new Vector2(screenPosition.x, screenPosition.y));
        }

        public bool HitTest(Vector3 screenPosition, Camera camera)
        {
            return HitTest(screenPosition);
        }

        /// The element's rectangle on the screen: its position (viewport 0..1 in x, y) plus its pixel inset.
        public virtual Rect GetScreenRect()
        {
            Vector3 p = transform.position;
            return new Rect(p.x * Screen.width, p.y * Screen.height, 0f, 0f);
        }

        public Rect GetScreenRect(Camera camera)
        {
            return GetScreenRect();
        }
    }
}
