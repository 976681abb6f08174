// Part of the stand-in for the Unity engine: GUIStyle (state kept; CalcSize estimates from the font size).
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        private static GUIStyle s_None;

        public GUIStyle()
        {
            name = "";
            normal = new GUIStyleState();
            hover = new GUIStyleState();
            active = new GUIStyleState();
            focused = new GUIStyleState();
            onNormal = new GUIStyleState();
            onHover = new GUIStyleState();
            onActive = new GUIStyleState();
            onFocused = new GUIStyleState();
            border = new RectOffset();
            margin = new RectOffset();
            padding = new RectOffset();
            overflow = new RectOffset();
        }

        public GUIStyle(GUIStyle other)
            : this()
        {
            if (other == null)
                return;
            name = other.name;
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            imagePosition = other.imagePosition;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
            contentOffset = other.contentOffset;
            normal.textColor = other.normal.textColor;
            normal.background = other.normal.background;
        }

        public static GUIStyle none
        {
            get
            {
                if (s_None == null)
                    s_None = new GUIStyle();
                return s_None;
            }
        }

        public string name { get; set; }

        public Font font { get; set; }

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public TextAnchor alignment { get; set; }

        public bool wordWrap { get; set; }

        public bool richText { get; set; }

        public TextClipping clipping { get; set; }

        public ImagePosition imagePosition { get; set; }

        public float fixedWidth { get; set; }

        public float fixedHeight { get; set; }

        public bool stretchWidth { get; set; }

        public bool stretchHeight { get; set; }

        public Vector2 contentOffset { get; set; }

        public GUIStyleState normal { get; set; }

        public GUIStyleState hover { get; set; }

        public GUIStyleState active { get; set; }

        public GUIStyleState focused { get; set; }

        public GUIStyleState onNormal { get; set; }

        public GUIStyleState onHover { get; set; }

        public GUIStyleState onActive { get; set; }

        public GUIStyleState onFocused { get; set; }

        public RectOffset border { get; set; }

        public RectOffset margin { get; set; }

        public RectOffset padding { get; set; }

        public RectOffset overflow { get; set; }

        public float lineHeight
        {
            get { return (fontSize > 0 ? fontSize : 13) * 1.2f; }
        }

        /// An estimate: half the font size a character, one line high, plus padding.
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 13;
            string text = content != null ? content.text ?? "" : "";
            float w = fixedWidth > 0f ? fixedWidth : text.Length * size * 0.5f + padding.horizontal;
            float h = fixedHeight > 0f ? fixedHeight : lineHeight + padding.vertical;
            return new Vector2(w, h);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            return CalcSize(content).y;
        }

        public override string ToString()
        {
            return "GUIStyle '" + name + "'";
        }
    }
}
