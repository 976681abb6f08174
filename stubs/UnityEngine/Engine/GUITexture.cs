// Part of the stand-in for the Unity engine: GUITexture (texture, color and pixel inset kept; nothing is drawn).
namespace UnityEngine
{
    public sealed class GUITexture : GUIElement
    {
        private Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        public Texture texture { get; set; }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Rect pixelInset { get; set; }

        public RectOffset border { get; set; }

        public override Rect GetScreenRect()
        {
            Vector3 p = transform.position;
            Rect inset = pixelInset;
            return new Rect(p.x * Screen.width + inset.x, p.y * Screen.height + inset.y, inset.width, inset.height);
        }
    }
}
