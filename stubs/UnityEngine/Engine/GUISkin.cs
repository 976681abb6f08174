// Part of the stand-in for the Unity engine: GUISkin (styles by name, made on first use).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style;
            if (!styles.TryGetValue(styleName, out style))
            {
                style = new GUIStyle();
                style.name = styleName;
                styles[styleName] = style;
            }
            return style;
        }
    }
}
