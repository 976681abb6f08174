// Part of the stand-in for the Unity engine: Cubemap (size, format, faces kept as pixel arrays).
namespace UnityEngine
{
    public sealed class Cubemap : Texture
    {
        private readonly Color[][] m_Faces = new Color[6][];

        public Cubemap(int size, TextureFormat format, bool mipmap)
        {
            SetSize(size, size);
            this.format = format;
            for (int i = 0; i < 6; i++)
                m_Faces[i] = new Color[size * size];
        }

        /// A blank cubemap (the placeholder of a bundle's main asset).
        internal Cubemap()
            : this(1, TextureFormat.RGBA32, false)
        {
        }

        public TextureFormat format { get; private set; }

        public void SetPixels(Color[] colors, CubemapFace face)
        {
            int f = (int)face;
            if (f < 0 || f >= 6 || colors == null)
                return;
            System.Array.Copy(colors, m_Faces[f], System.Math.Min(colors.Length, m_Faces[f].Length));
        }

        /// Instantiate's copy: its own faces.
        internal override Object CloneObject()
        {
            Cubemap c = new Cubemap(width, format, false);
            for (int i = 0; i < 6; i++)
                System.Array.Copy(m_Faces[i], c.m_Faces[i], m_Faces[i].Length);
            return c;
        }
    }
}
