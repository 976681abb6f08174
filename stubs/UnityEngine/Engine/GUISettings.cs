// Part of the stand-in for the Unity engine: GUISettings (of a GUISkin).
namespace UnityEngine
{
    public sealed class GUISettings
    {
        private Color m_CursorColor = Color.white;
        private float m_CursorFlashSpeed = -1f;
        private Color m_SelectionColor = new Color(0.5f, 0.5f, 1f, 1f);

        public bool doubleClickSelectsWord { get; set; }

        public bool tripleClickSelectsLine { get; set; }

        public Color cursorColor
        {
            get { return m_CursorColor; }
            set { m_CursorColor = value; }
        }

        public float cursorFlashSpeed
        {
            get { return m_CursorFlashSpeed; }
            set { m_CursorFlashSpeed = value; }
        }

        public Color selectionColor
        {
            get { return m_SelectionColor; }
            set { m_SelectionColor = value; }
        }
    }
}
