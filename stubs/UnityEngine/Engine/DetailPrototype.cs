// Part of the stand-in for the Unity engine: DetailPrototype (a grass or detail mesh layer of a terrain).
namespace UnityEngine
{
    public sealed class DetailPrototype
    {
        private float m_MinWidth = 1f;
        private float m_MaxWidth = 2f;
        private float m_MinHeight = 1f;
        private float m_MaxHeight = 2f;

        public GameObject prototype { get; set; }

        public Texture2D prototypeTexture { get; set; }

        public float minWidth
        {
            get { return m_MinWidth; }
            set { m_MinWidth = value; }
        }

        public float maxWidth
        {
            get { return m_MaxWidth; }
            set { m_MaxWidth = value; }
        }

        public float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }

        public float maxHeight
        {
            get { return m_MaxHeight; }
            set { m_MaxHeight = value; }
        }

        public Color healthyColor { get; set; }

        public Color dryColor { get; set; }

        public bool usePrototypeMesh { get; set; }
    }
}
