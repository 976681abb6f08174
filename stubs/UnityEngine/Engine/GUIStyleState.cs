// Part of the stand-in for the Unity engine: GUIStyleState (background and text color of one state).
namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        private Color m_TextColor = Color.black;

        public Texture2D background { get; set; }

        public Color textColor
        {
            get { return m_TextColor; }
            set { m_TextColor = value; }
        }
    }
}
