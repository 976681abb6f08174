// Part of the stand-in for the Unity engine: RenderTexture (size and state; nothing renders into it).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();
        private bool m_Created;

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
            this.format = format;
        }

        /// The texture that ReadPixels reads from (null = the screen).
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public bool isPowerOfTwo { get; set; }

        public bool useMipMap { get; set; }

        public int antiAliasing { get; set; }

        public bool isCubemap { get; set; }

        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public void Release()
        {
            m_Created = false;
        }

        public bool IsCreated()
        {
            return m_Created;
        }

        public void DiscardContents()
        {
        }

        public void MarkRestoreExpected()
        {
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return GetTemporary(width, height, 0, RenderTextureFormat.Default);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        }

        /// A released texture of that size and format when there is one, else a new one.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            lock (s_Pool)
            {
                for (int i = 0; i < s_Pool.Count; i++)
                {
                    RenderTexture t = s_Pool[i];
                    if (t != null && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format)
                    {
                        s_Pool.RemoveAt(i);
                        return t;
                    }
                }
            }
            RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null)
                return;
            lock (s_Pool)
            {
                if (!s_Pool.Contains(temp))
                    s_Pool.Add(temp);
            }
        }
    }
}
