// Stand-in for UnityEngine.Texture, Texture2D (pixels kept as Color32, bottom row first), ImageConversion (real PNG/JPG via StbImageSharp /
// StbImageWriteSharp), RenderTexture (no pixels: reading it gives a blank image), Sprite and ScreenCapture (writes a blank PNG).
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => throw new NotSupportedException("Texture.width can't be set on this texture type"); }
        public virtual int height { get => m_Height; set => throw new NotSupportedException("Texture.height can't be set on this texture type"); }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public Vector2 texelSize => new Vector2(1f / Math.Max(1, m_Width), 1f / Math.Max(1, m_Height));
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; } = 1;
        public bool isReadable => true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// Unity builds a mip chain when mipChain is true, but here mipChain and linear are ignored
        /// and mipmapCount stays 1; the mip-level arguments below are ignored too.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture2D dimensions must be positive");
            Init(width, height, textureFormat, new Color32(205, 205, 205, 205));
        }
        void Init(int w, int h, TextureFormat f, Color32 fill)
        {
            m_Width = w; m_Height = h; format = f;
            m_Pixels = new Color32[w * h];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = fill;
        }

        static Texture2D white, black;
        public static Texture2D whiteTexture => white ?? (white = Filled("UnityWhite", new Color32(255, 255, 255, 255)));
        public static Texture2D blackTexture => black ?? (black = Filled("UnityBlack", new Color32(0, 0, 0, 255)));
        static Texture2D Filled(string n, Color32 c) { var t = new Texture2D(4, 4) { name = n }; t.Init(4, 4, TextureFormat.RGBA32, c); return t; }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat) return ((v % size) + size) % size;
            return Math.Min(Math.Max(v, 0), size - 1);
        }
        public Color GetPixel(int x, int y) => m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
        public Color GetPixel(int x, int y, int mipLevel) => GetPixel(x, y);
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
        public void SetPixel(int x, int y, Color color, int mipLevel) => SetPixel(x, y, color);
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y); float fx = x - x0, fy = y - y0;
            return Color.Lerp(Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
        }
        public Color[] GetPixels() => GetPixels(0);
        public Color[] GetPixels(int miplevel) => Array.ConvertAll(m_Pixels, c => (Color)c);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
            return r;
        }
        public void SetPixels(Color[] colors, int miplevel = 0) => SetPixels(0, 0, m_Width, m_Height, colors, miplevel);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) m_Pixels[(y + j) * m_Width + x + i] = colors[j * blockWidth + i];
        }
        public Color32[] GetPixels32(int miplevel = 0) => (Color32[])m_Pixels.Clone();
        public void SetPixels32(Color32[] colors, int miplevel = 0)
        {
            if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }
        void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_Width || y + h > m_Height) throw new ArgumentException($"Texture rectangle is out of bounds ({x},{y},{w},{h}) for a {m_Width}x{m_Height} texture");
        }
        public void Apply() { }
        /// <summary>
        /// Unity uploads the pixels and, with makeNoLongerReadable, makes the texture unreadable,
        /// but here both overloads do nothing and isReadable stays true.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        // Nothing is rendered, so the read region (from RenderTexture.active or the screen) is transparent black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int x = destX + i, y = destY + j;
                    if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = new Color32(0, 0, 0, 0);
                }
        }

        public bool Reinitialize(int width, int height) => Reinitialize(width, height, format, mipmapCount > 1);
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap) { Init(width, height, format, new Color32(205, 205, 205, 205)); return true; }
        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) => Reinitialize(width, height, format, hasMipMap);

        // Rows as stored (bottom row first) <-> image file rows (top row first).
        internal byte[] ToTopDownRgba()
        {
            var data = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    var c = m_Pixels[y * m_Width + x]; int o = ((m_Height - 1 - y) * m_Width + x) * 4;
                    data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a;
                }
            return data;
        }
        internal void FromTopDownRgba(byte[] data, int w, int h, TextureFormat f)
        {
            m_Width = w; m_Height = h; format = f; m_Pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int o = ((h - 1 - y) * w + x) * 4;
                    m_Pixels[y * w + x] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
                }
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);
        /// <summary>
        /// Unity makes the texture unreadable after loading when markNonReadable is true, but here
        /// it is ignored.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null) throw new ArgumentNullException(nameof(tex));
            if (data == null || data.Length == 0) return false;
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                // Unity loads PNG into ARGB32 and JPG into RGB24, but here the format follows
                // whether the source image had alpha, giving RGBA32 or RGB24 whatever the file
                // type.
                bool alpha = img.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || img.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
                tex.FromTopDownRgba(img.Data, img.Width, img.Height, alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24);
                return true;
            }
            catch (Exception) { return false; }
        }
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(tex.ToTopDownRgba(), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);
        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(tex.ToTopDownRgba(), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, Math.Max(1, Math.Min(100, quality)));
                return ms.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture activeRT;
        static readonly System.Collections.Generic.List<RenderTexture> pool = new System.Collections.Generic.List<RenderTexture>();
        static RenderTexture() { PlayerLoop.OnReset += () => { activeRT = null; pool.Clear(); }; }
        bool created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format == RenderTextureFormat.Default ? RenderTextureFormat.ARGB32 : format;
            sRGB = readWrite != RenderTextureReadWrite.Linear;
        }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { antiAliasing = textureToCopy.antiAliasing; }

        /// <summary>
        /// Unity refuses a new width or height on a render texture that is already created, but
        /// here both can be set at any time.
        /// </summary>
        public override int width { get => m_Width; set => m_Width = value; }
        public override int height { get => m_Height; set => m_Height = value; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool sRGB { get; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
        public static RenderTexture active { get => activeRT; set => activeRT = value; }
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() => created;
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
        {
            var f = format == RenderTextureFormat.Default ? RenderTextureFormat.ARGB32 : format;
            // Unity also matches the sRGB setting, but here readWrite is ignored, so a pooled
            // texture of the other colour space can be returned.
            var rt = pool.Find(r => r != null && r.width == width && r.height == height && r.depth == depthBuffer && r.format == f && r.antiAliasing == antiAliasing);
            if (rt != null) { pool.Remove(rt); return rt; }
            return new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing, name = "TempBuffer" };
        }
        /// <summary>
        /// Unity frees temporary textures left unused for a few frames, but here pooled textures
        /// stay until PlayerLoop.OnReset clears the pool.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !pool.Contains(temp)) pool.Add(temp); }
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public bool packed => false;
        /// <summary>
        /// Unity computes Tight sprite bounds from the trimmed mesh, but here bounds always span
        /// the full rect.
        /// </summary>
        public Bounds bounds => new Bounds(new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f),
                                           new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        /// <summary>
        /// Unity rejects a rect lying outside the texture, but here extrude and meshType are
        /// ignored and rect is not checked against the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            // pivot is given normalised; Sprite.pivot is in pixels, as in Unity.
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture.name };
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        /// <summary>
        /// Unity captures the rendered frame and writes the file at the end of the frame, but here
        /// an opaque black image the size of Screen is written at once.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var tex = CaptureScreenshotAsTexture(superSize);
            var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, tex.EncodeToPNG());
            Object.Destroy(tex);
        }
        public static Texture2D CaptureScreenshotAsTexture() => CaptureScreenshotAsTexture(1);
        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            int s = Math.Max(1, superSize);
            var tex = new Texture2D(Screen.width * s, Screen.height * s, TextureFormat.RGBA32, false);
            var px = new Color32[tex.width * tex.height];
            for (int i = 0; i < px.Length; i++) px[i] = new Color32(0, 0, 0, 255);
            tex.SetPixels32(px);
            return tex;
        }
    }
}
