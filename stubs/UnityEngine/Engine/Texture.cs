// Part of the stand-in for the Unity engine: Texture, the base of the texture types (size and sampling state).
namespace UnityEngine
{
    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;
        private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
        private FilterMode m_FilterMode = FilterMode.Bilinear;
        private int m_AnisoLevel = 1;

        protected Texture()
        {
            name = "";
        }

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }

        public int anisoLevel
        {
            get { return m_AnisoLevel; }
            set { m_AnisoLevel = value; }
        }

        internal void SetSize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
        }
    }
}
