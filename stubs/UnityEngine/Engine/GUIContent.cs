// Part of the stand-in for the Unity engine: GUIContent (text, image, tooltip).
namespace UnityEngine
{
    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent("");

        public GUIContent()
        {
            text = "";
            tooltip = "";
        }

        public GUIContent(string text)
            : this(text, null, "")
        {
        }

        public GUIContent(Texture image)
            : this("", image, "")
        {
        }

        public GUIContent(string text, Texture image)
            : this(text, image, "")
        {
        }

        public GUIContent(string text, string tooltip)
            : this(text, null, tooltip)
        {
        }

        public GUIContent(string text, Texture image, string tooltip)
        {
            this.text = text ?? "";
            this.image = image;
            this.tooltip = tooltip ?? "";
        }

        public GUIContent(GUIContent src)
            : this(src != null ? src.text : "", src != null ? src.image : null, src != null ? src.tooltip : "")
        {
        }

        public string text { get; set; }

        public Texture image { get; set; }

        public string tooltip { get; set; }
    }
}
