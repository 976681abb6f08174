// Part of the stand-in for the Unity engine: Texture2D (pixels kept, row 0 at the bottom as in Unity;
// PNG/JPG through System.Drawing; ReadPixels gives blank pixels since nothing is drawn).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private Color[] m_Pixels;
        private TextureFormat m_Format;
        /// <summary>
        /// The flag is kept and copied by Instantiate, but no mip levels are ever built or stored,
        /// so every miplevel argument below reads or writes the one full-size pixel array.
        /// </summary>
        private bool m_MipMap;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Allocate(width, height);
            m_Format = format;
            m_MipMap = mipmap;
        }

        private void Allocate(int w, int h)
        {
            w = Math.Max(0, w);
            h = Math.Max(0, h);
            SetSize(w, h);
            m_Pixels = new Color[w * h];
        }

        public TextureFormat format
        {
            get { return m_Format; }
        }

        // ---- pixels ----

        private int Wrap(int v, int size)
        {
            if (size <= 0)
                return 0;
            if (wrapMode == TextureWrapMode.Clamp)
                return Math.Max(0, Math.Min(size - 1, v));
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        public Color GetPixel(int x, int y)
        {
            if (m_Pixels.Length == 0)
                return new Color(0f, 0f, 0f, 0f);
            return m_Pixels[Wrap(y, height) * width + Wrap(x, width)];
        }

        /// Bilinear sample at normalized coordinates (texel centres at (i + 0.5) / size).
        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Pixels.Length == 0)
                return new Color(0f, 0f, 0f, 0f);
            float x = u * width - 0.5f;
            float y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }

        public Color[] GetPixels()
        {
            return GetPixels(0);
        }

        /// <summary>
        /// The mip level is ignored: the whole base level is always returned, whereas Unity returns
        /// the pixels of the requested mip.
        /// </summary>
        public Color[] GetPixels(int miplevel)
        {
            return (Color[])m_Pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            return GetPixels(x, y, blockWidth, blockHeight, 0);
        }

        /// <summary>
        /// The miplevel argument is ignored here too, so the block always comes from the base
        /// level.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
            {
                Debug.LogError("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + width + ")");
                return new Color[0];
            }
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(m_Pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(colors, 0);
        }

        /// <summary>
        /// The mip level is ignored and the base level is always written, unlike Unity, which
        /// writes the requested mip.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
            {
                Debug.LogError("SetPixels: array size does not match the texture");
                return;
            }
            Array.Copy(colors, m_Pixels, colors.Length);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            SetPixels(x, y, blockWidth, blockHeight, colors, 0);
        }

        /// Writes the block (rows of blockWidth from the bottom); parts outside the texture are skipped.
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                Debug.LogError("SetPixels: array is too small for the block");
                return;
            }
            for (int j = 0; j < blockHeight; j++)
            {
                int ty = y + j;
                if (ty < 0 || ty >= height)
                    continue;
                for (int i = 0; i < blockWidth; i++)
                {
                    int tx = x + i;
                    if (tx < 0 || tx >= width)
                        continue;
                    m_Pixels[ty * width + tx] = colors[j * blockWidth + i];
                }
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            SetPixels32(colors, 0);
        }

        /// <summary>
        /// The mip level is ignored here as well, so the whole base level is always replaced.
        /// </summary>
        public void SetPixels32(Color32[] colors, int miplevel)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
            {
                Debug.LogError("SetPixels32: array size does not match the texture");
                return;
            }
            for (int i = 0; i < colors.Length; i++)
                m_Pixels[i] = colors[i];
        }

        /// Nothing to upload.
        public void Apply()
        {
        }

        /// <summary>
        /// Both arguments are ignored: no mips are rebuilt, and the texture stays readable
        /// afterwards, whereas in Unity makeNoLongerReadable true makes later GetPixels calls fail.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        /// New size; the pixels become blank.
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        /// Nothing is drawn, so the pixels read are blank (opaque black) over the asked rectangle.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            Color blank = new Color(0f, 0f, 0f, 1f);
            for (int j = 0; j < h; j++)
            {
                int ty = destY + j;
                if (ty < 0 || ty >= height)
                    continue;
                for (int i = 0; i < w; i++)
                {
                    int tx = destX + i;
                    if (tx < 0 || tx >= width)
                        continue;
                    m_Pixels[ty * width + tx] = blank;
                }
            }
        }

        // ---- image files ----

        /// Decodes PNG or JPG (any format System.Drawing reads) into this texture, which takes the
        /// image's size (RGBA32 for images with alpha, RGB24 otherwise). False when the bytes are no image.
        public bool LoadImage(byte[] data)
        {
            Color32[] pixels;
            int w, h;
            bool alpha;
            if (!Decode(data, out pixels, out w, out h, out alpha))
                return false;
            Allocate(w, h);
            for (int i = 0; i < pixels.Length; i++)
                m_Pixels[i] = pixels[i];
            m_Format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            return true;
        }

        internal static bool Decode(byte[] data, out Color32[] pixels, out int width, out int height, out bool alpha)
        {
            pixels = null;
            width = height = 0;
            alpha = false;
            if (data == null || data.Length == 0)
                return false;
            try
            {
                using (MemoryStream ms = new MemoryStream(data))
                using (Image image = Image.FromStream(ms))
                using (Bitmap bmp = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb))
                {
                    alpha = (image.PixelFormat & PixelFormat.Alpha) != 0 || (image.PixelFormat & PixelFormat.PAlpha) != 0
                        || image.RawFormat.Equals(ImageFormat.Png);
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                    {
                        g.Clear(System.Drawing.Color.Transparent);
                        g.DrawImage(image, 0, 0, image.Width, image.Height);
                    }
                    width = bmp.Width;
                    height = bmp.Height;
                    pixels = new Color32[width * height];
                    BitmapData bd = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    try
                    {
                        byte[] row = new byte[width * 4];
                        for (int y = 0; y < height; y++)
                        {
                            Marshal.Copy(new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), row, 0, row.Length);
                            int dst = (height - 1 - y) * width; // Unity's row 0 is the bottom
                            for (int x = 0; x < width; x++)
                                pixels[dst + x] = new Color32(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], row[x * 4 + 3]);
                        }
                    }
                    finally
                    {
                        bmp.UnlockBits(bd);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private Bitmap ToBitmap()
        {
            int w = Math.Max(1, width);
            int h = Math.Max(1, height);
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            if (width == 0 || height == 0)
                return bmp;
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                byte[] row = new byte[w * 4];
                for (int y = 0; y < h; y++)
                {
                    int src = (h - 1 - y) * w;
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = m_Pixels[src + x];
                        row[x * 4] = c.b;
                        row[x * 4 + 1] = c.g;
                        row[x * 4 + 2] = c.r;
                        row[x * 4 + 3] = m_Format == TextureFormat.RGB24 || m_Format == TextureFormat.RGB565 ? (byte)255 : c.a;
                    }
                    Marshal.Copy(row, 0, new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), row.Length);
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            return bmp;
        }

        /// PNG bytes of the pixels.
        public byte[] EncodeToPNG()
        {
            using (Bitmap bmp = ToBitmap())
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// Instantiate's copy: its own pixels.
        internal override Object CloneObject()
        {
            Texture2D t = new Texture2D(width, height, m_Format, m_MipMap);
            Array.Copy(m_Pixels, t.m_Pixels, m_Pixels.Length);
            t.wrapMode = wrapMode;
            t.filterMode = filterMode;
            t.anisoLevel = anisoLevel;
            return t;
        }
    }
}
