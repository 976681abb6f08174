// Part of the stand-in for the Unity engine: GUIText (text and style kept; nothing is drawn).
namespace UnityEngine
{
    public sealed class GUIText : GUIElement
    {
        private Color m_Color = Color.white;

        public string text { get; set; }

        public Font font { get; set; }

        public Material material { get; set; }

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public TextAnchor anchor { get; set; }

        public TextAlignment alignment { get; set; }

        public float lineSpacing { get; set; }

        public float tabSize { get; set; }

        public bool richText { get; set; }

        public Vector2 pixelOffset { get; set; }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
