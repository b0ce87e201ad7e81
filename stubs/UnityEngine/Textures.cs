// Stand-in for the Unity engine: textures and images (Texture, Texture2D, RenderTexture, Sprite, Graphics.Blit,
// ImageConversion). Texture2D keeps its pixels; PNG and JPG are decoded and encoded for real through System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps textures as CPU arrays of Color32, bottom row first, which pixel reads, writes, blits
    /// and image conversions work on directly. Texture.Sample does bilinear lookups using the
    /// texture's wrap mode, and both mip reads and Graphics.Blit use it. ImageCodec moves pixels to
    /// and from PNG and JPG bytes through System.Drawing, flipping the rows. RenderTexture keeps a
    /// static pool of temporary textures and a static active texture, and both are emptied when the
    /// player resets.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum RenderTextureFormat { Default = 7 }
    public enum FilterMode { Bilinear = 1, Trilinear }
    public enum TextureWrapMode { Repeat, Mirror = 2 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;

        // The pixels, bottom row first, as Unity holds them.
        internal Color32[] m_Pixels = new Color32[0];

        internal Color32[] Pixels
        {
            get
            {
                if (m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color32[m_Width * m_Height];
                return m_Pixels;
            }
        }

        protected internal override Object CloneObject()
        {
            Texture t = (Texture)base.CloneObject();
            t.m_Pixels = (Color32[])m_Pixels.Clone();
            return t;
        }

        internal Color Sample(float u, float v)
        {
            int w = m_Width, h = m_Height;
            if (w <= 0 || h <= 0) return Color.clear;
            Color32[] px = Pixels;
            float x = u * w - 0.5f, y = v * h - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color c00 = px[Wrap(y0, h) * w + Wrap(x0, w)], c10 = px[Wrap(y0, h) * w + Wrap(x0 + 1, w)];
            Color c01 = px[Wrap(y0 + 1, h) * w + Wrap(x0, w)], c11 = px[Wrap(y0 + 1, h) * w + Wrap(x0 + 1, w)];
            return Color.LerpUnclamped(Color.LerpUnclamped(c00, c10, fx), Color.LerpUnclamped(c01, c11, fx), fy);
        }

        internal int Wrap(int i, int n)
        {
            if (wrapMode == TextureWrapMode.Repeat) { i %= n; return i < 0 ? i + n : i; }
            if (wrapMode == TextureWrapMode.Mirror)
            {
                int p = ((i % (2 * n)) + 2 * n) % (2 * n);
                return p < n ? p : 2 * n - 1 - p;
            }
            return i < 0 ? 0 : (i >= n ? n - 1 : i);
        }
    }

    public class Texture2D : Texture
    {
        private static Texture2D s_White;
        private TextureFormat m_Format;
        private int m_MipCount;

        // A blank for what a scene held (StandIn.Blanks).
        private Texture2D() : this(2, 2, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Format = textureFormat;
            m_MipCount = mipChain ? MipCount(m_Width, m_Height) : 1;
            m_Pixels = new Color32[m_Width * m_Height];
        }

        private static int MipCount(int w, int h) { int n = 1; for (int s = Math.Max(w, h); s > 1; s >>= 1) n++; return n; }

        public static Texture2D whiteTexture { get { return s_White ?? (s_White = Filled(new Color32(255, 255, 255, 255), "UnityWhite")); } }

        private static Texture2D Filled(Color32 c, string name)
        {
            Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name };
            for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = c;
            return t;
        }

        public TextureFormat format { get { return m_Format; } }

        // What the format keeps of a colour: no alpha in RGB formats, only alpha in Alpha8.
        private Color32 Store(Color32 c)
        {
            switch (m_Format)
            {
                case TextureFormat.RGB24: case TextureFormat.RGB565: case TextureFormat.DXT1: c.a = 255; break;
                case TextureFormat.Alpha8: c.r = c.g = c.b = 255; break;
            }
            return c;
        }

        public Color GetPixelBilinear(float u, float v) { return Sample(u, v); }


        public Color[] GetPixels() { return GetPixels(0); }

        // Level 0 is the texture; a higher mip level is the texture halved that many times.
        public Color[] GetPixels(int miplevel)
        {
            // No mip data is stored here, so a level above 0 is resampled bilinearly from level 0
            // on each call, whereas Unity returns the pixels stored for that level.
            int w = Math.Max(1, m_Width >> miplevel), h = Math.Max(1, m_Height >> miplevel);
            if (miplevel == 0) { w = m_Width; h = m_Height; }
            Color[] r = new Color[w * h];
            Color32[] px = Pixels;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    r[y * w + x] = miplevel == 0 ? (Color)px[y * w + x] : Sample((x + 0.5f) / w, (y + 0.5f) / h);
            return r;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return GetPixels(x, y, blockWidth, blockHeight, 0); }

        /// <summary>
        /// This stub ignores the miplevel argument and always reads level 0, whereas Unity reads
        /// the given mip level.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + m_Width + " or " + y + " + " + blockHeight + " > " + m_Height + ")");
            Color[] r = new Color[blockWidth * blockHeight];
            Color32[] px = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    r[j * blockWidth + i] = px[(y + j) * m_Width + x + i];
            return r;
        }


        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors, 0); }
        public void SetPixels(Color[] colors, int miplevel) { if (miplevel == 0) SetPixels(0, 0, m_Width, m_Height, colors, 0); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { SetPixels(x, y, blockWidth, blockHeight, colors, 0); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            // This stub ignores any mip level other than 0 without an error, whereas Unity writes
            // that level.
            if (miplevel != 0) return;
            Color32[] px = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int tx = x + i, ty = y + j;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    px[ty * m_Width + tx] = Store(colors[j * blockWidth + i]);
                }
        }

        public void SetPixels32(Color32[] colors) { SetPixels32(colors, 0); }

        public void SetPixels32(Color32[] colors, int miplevel)
        {
            if (colors == null || colors.Length < m_Width * m_Height) throw new ArgumentException("Array size must be at least width*height");
            if (miplevel != 0) return;
            Color32[] px = Pixels;
            for (int i = 0; i < px.Length; i++) px[i] = Store(colors[i]);
        }

        // The pixels are the texture here, so there is no upload to do; only the readable flag changes.
        public void Apply() { Apply(true, false); }
        /// <summary>
        /// This stub does nothing here: makeNoLongerReadable leaves the pixels readable and
        /// updateMipmaps builds no levels. In Unity, a texture made non-readable throws on later
        /// pixel reads.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height) { return Resize(width, height, m_Format, m_MipCount > 1); }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Format = format;
            m_MipCount = hasMipMap ? MipCount(m_Width, m_Height) : 1;
            m_Pixels = new Color32[m_Width * m_Height];
            return true;
        }

        // Copies from the active render texture (what was blitted or cleared into it); the screen itself is blank.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            Color32[] px = Pixels;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int tx = destX + i, ty = destY + j, rx = sx + i, ry = sy + j;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (rt != null && rx >= 0 && ry >= 0 && rx < rt.width && ry < rt.height) c = rt.Pixels[ry * rt.width + rx];
                    px[ty * m_Width + tx] = Store(c);
                }
        }

        internal bool Load(byte[] data)
        {
            int w, h;
            Color32[] px;
            bool jpg;
            if (!ImageCodec.Decode(data, out w, out h, out px, out jpg)) return false;
            m_Width = w;
            m_Height = h;
            if (m_Format != TextureFormat.DXT1 && m_Format != TextureFormat.DXT5) m_Format = jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            if (m_MipCount > 1) m_MipCount = MipCount(w, h);
            m_Pixels = px;
            return true;
        }
    }

    public static class ImageConversion
    {
        // Replaces size, format and pixels with those of the PNG or JPG data; false when the data is no image.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            bool ok = tex.Load(data);
            if (markNonReadable) tex.Apply(false, true);
            return ok;
        }

        public static bool LoadImage(this Texture2D tex, byte[] data) { return LoadImage(tex, data, false); }
        public static byte[] EncodeToPNG(this Texture2D tex) { return ImageCodec.Encode(tex, ImageFormat.Png, 100); }
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) { return ImageCodec.Encode(tex, ImageFormat.Jpeg, Mathf.Clamp(quality, 1, 100)); }
        public static byte[] EncodeToJPG(this Texture2D tex) { return EncodeToJPG(tex, 75); }
    }

    // System.Drawing (libgdiplus under Mono) does the file formats; rows are flipped, Unity keeping the bottom row first.
    internal static class ImageCodec
    {
        public static bool Decode(byte[] data, out int w, out int h, out Color32[] pixels, out bool jpg)
        {
            w = h = 0;
            pixels = null;
            jpg = data != null && data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            if (data == null || data.Length == 0) return false;
            try
            {
                using (var ms = new MemoryStream(data))
                using (var img = new Bitmap(ms))
                {
                    Bitmap bmp = Readable(img);
                    w = bmp.Width;
                    h = bmp.Height;
                    BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte[] raw = new byte[bd.Stride * h];
                    Marshal.Copy(bd.Scan0, raw, 0, raw.Length);
                    bmp.UnlockBits(bd);
                    if (bmp != img) bmp.Dispose();
                    pixels = new Color32[w * h];
                    for (int y = 0; y < h; y++)
                    {
                        int row = y * bd.Stride, dst = (h - 1 - y) * w;
                        for (int x = 0; x < w; x++)
                        {
                            int o = row + x * 4;
                            pixels[dst + x] = new Color32(raw[o + 2], raw[o + 1], raw[o], raw[o + 3]);
                        }
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        // LockBits reads 32-bit images as they are; other formats are drawn into one first.
        private static Bitmap Readable(Bitmap img)
        {
            if (img.PixelFormat == PixelFormat.Format32bppArgb || img.PixelFormat == PixelFormat.Format24bppRgb || img.PixelFormat == PixelFormat.Format32bppRgb) return img;
            var bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.Clear(System.Drawing.Color.Transparent);
                g.DrawImage(img, new System.Drawing.Rectangle(0, 0, img.Width, img.Height));
            }
            return bmp;
        }

        public static byte[] Encode(Texture2D tex, ImageFormat format, int quality)
        {
            int w = tex.width, h = tex.height;
            if (w <= 0 || h <= 0) return null;
            bool png = format.Equals(ImageFormat.Png);
            Color32[] px = tex.Pixels;
            using (var bmp = new Bitmap(w, h, png ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb))
            {
                BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, bmp.PixelFormat);
                int bpp = png ? 4 : 3;
                byte[] raw = new byte[bd.Stride * h];
                for (int y = 0; y < h; y++)
                {
                    int row = y * bd.Stride, src = (h - 1 - y) * w;
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = px[src + x];
                        int o = row + x * bpp;
                        raw[o] = c.b; raw[o + 1] = c.g; raw[o + 2] = c.r;
                        if (png) raw[o + 3] = c.a;
                    }
                }
                Marshal.Copy(raw, 0, bd.Scan0, raw.Length);
                bmp.UnlockBits(bd);
                using (var ms = new MemoryStream())
                {
                    if (png) bmp.Save(ms, ImageFormat.Png);
                    else
                    {
                        ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                        var ps = new EncoderParameters(1);
                        ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                        bmp.Save(ms, codec, ps);
                    }
                    return ms.ToArray();
                }
            }
        }
    }

    // A render target: what a camera renders into it is its clear colour, what is blitted into it is kept.
    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_Free = new List<RenderTexture>();
        private static RenderTexture s_Active;
        public int depth;
        public RenderTextureFormat format;

        static RenderTexture() { StandIn.Player.Resetting += () => { s_Active = null; s_Free.Clear(); }; }

        private RenderTexture() : this(256, 256, 24, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get { return s_Active != null ? s_Active : null; } set { s_Active = value; } }

        /// <summary>
        /// This stub allocates nothing and always returns true.
        /// </summary>
        public bool Create() { return true; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }

        // A released texture of the same size and kind is handed out again.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture rt = s_Free.Find(t => t != null && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
            if (rt != null) { s_Free.Remove(rt); return rt; }
            rt = new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer " + width + "x" + height };
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_Free.Contains(temp)) s_Free.Add(temp);
        }

        internal void Clear(Color c)
        {
            Color32 v = c;
            Color32[] px = Pixels;
            for (int i = 0; i < px.Length; i++) px[i] = v;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;

        private Sprite() : this(new Texture2D(2, 2, TextureFormat.RGBA32, false), new Rect(0f, 0f, 2f, 2f)) { }

        private Sprite(Texture2D texture, Rect rect)
        {
            m_Texture = texture;
            m_Rect = rect;
        }

        // The rectangle must lie within the texture (the pivot only places the sprite in the world, which nothing draws).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) return null;
            if (rect.xMin < 0f || rect.yMin < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite(texture, rect);
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }

        /// <summary>
        /// This stub ignores the material and pass and only resamples the source bilinearly into
        /// dest, whereas Unity runs the material's shader. A null dest draws nothing here, while
        /// Unity then blits to the screen.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            RenderTexture target = dest != null ? dest : null;
            if (target == null || source == null || source.width <= 0 || source.height <= 0) return;
            int w = target.width, h = target.height;
            Color32[] px = target.Pixels;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    px[y * w + x] = source.Sample((x + 0.5f) / w, (y + 0.5f) / h);
        }
    }
}
