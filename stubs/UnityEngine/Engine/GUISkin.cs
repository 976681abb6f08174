// Part of the stand-in for the Unity engine: GUISkin (the built-in styles and custom styles by name).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        private GUIStyle[] m_CustomStyles = new GUIStyle[0];

        public GUISkin()
        {
            box = Named("box");
            button = Named("button");
            toggle = Named("toggle");
            label = Named("label");
            textField = Named("textfield");
            textArea = Named("textarea");
            window = Named("window");
            horizontalSlider = Named("horizontalslider");
            horizontalSliderThumb = Named("horizontalsliderthumb");
            verticalSlider = Named("verticalslider");
            verticalSliderThumb = Named("verticalsliderthumb");
            horizontalScrollbar = Named("horizontalscrollbar");
            verticalScrollbar = Named("verticalscrollbar");
            scrollView = Named("scrollview");
            settings = new GUISettings();
        }

        private static GUIStyle Named(string n)
        {
            GUIStyle s = new GUIStyle();
            s.name = n;
            return s;
        }

        public Font font { get; set; }

        public GUIStyle box { get; set; }

        public GUIStyle button { get; set; }

        public GUIStyle toggle { get; set; }

        public GUIStyle label { get; set; }

        public GUIStyle textField { get; set; }

        public GUIStyle textArea { get; set; }

        public GUIStyle window { get; set; }

        public GUIStyle horizontalSlider { get; set; }

        public GUIStyle horizontalSliderThumb { get; set; }

        public GUIStyle verticalSlider { get; set; }

        public GUIStyle verticalSliderThumb { get; set; }

        public GUIStyle horizontalScrollbar { get; set; }

        public GUIStyle verticalScrollbar { get; set; }

        public GUIStyle scrollView { get; set; }

        public GUISettings settings { get; private set; }

        public GUIStyle[] customStyles
        {
            get { return m_CustomStyles; }
            set { m_CustomStyles = value ?? new GUIStyle[0]; }
        }

        /// The built-in or custom style of that name (case ignored); null, with an error, when none.
        public GUIStyle FindStyle(string styleName)
        {
            if (styleName == null)
                return null;
            foreach (GUIStyle s in AllStyles())
            {
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
                    return s;
            }
            return null;
        }

        /// As FindStyle, but a missing style logs a warning and gives GUIStyle.none, as Unity.
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s != null)
                return s;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return GUIStyle.none;
        }

        private IEnumerable<GUIStyle> AllStyles()
        {
            yield return box;
            yield return button;
            yield return toggle;
            yield return label;
            yield return textField;
            yield return textArea;
            yield return window;
            yield return horizontalSlider;
            yield return horizontalSliderThumb;
            yield return verticalSlider;
            yield return verticalSliderThumb;
            yield return horizontalScrollbar;
            yield return verticalScrollbar;
            yield return scrollView;
            foreach (GUIStyle s in m_CustomStyles)
                yield return s;
        }
    }
}
