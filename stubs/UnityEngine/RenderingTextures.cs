// Stands in for Unity: textures with real pixels, render textures, blits, sprites and PNG encoding/decoding.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each texture as a Color32 array with row 0 at the bottom, sampled with point or
    /// bilinear filtering and repeat or clamped addressing. Blit resamples a source texture into a
    /// render texture, and ReadPixels copies from RenderTexture.active. ImageConversion writes PNG
    /// chunks with CRCs and reads 8-bit, non-interlaced PNG back into RGBA32 pixels.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        internal Color32[] px = new Color32[0];
        internal int w, h;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;
        public int width => w;
        public int height => h;

        internal void Alloc(int width, int height)
        {
            w = Math.Max(width, 0);
            h = Math.Max(height, 0);
            px = new Color32[w * h];
        }

        internal Color32 Texel(int x, int y)
        {
            if (w == 0 || h == 0) return default;
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = (x % w + w) % w;
                y = (y % h + h) % h;
            }
            return px[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        }

        internal Color Sample(float u, float v)
        {
            if (filterMode == FilterMode.Point) return Texel(Mathf.FloorToInt(u * w), Mathf.FloorToInt(v * h));
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
            fx -= x;
            fy -= y;
            return Color.Lerp(Color.Lerp(Texel(x, y), Texel(x + 1, y), fx), Color.Lerp(Texel(x, y + 1), Texel(x + 1, y + 1), fx), fy);
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false) => Reinitialize(width, height, textureFormat, mipChain);

        public bool Reinitialize(int width, int height) => Reinitialize(width, height, format, false);
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            Alloc(width, height);
            this.format = format;
            return true;
        }

        public Color GetPixel(int x, int y) => Texel(x, y);
        public Color GetPixelBilinear(float u, float v) => Sample(u, v);
        public void SetPixel(int x, int y, Color c) => Put(x, y, c);
        void Put(int x, int y, Color32 c)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = c;
        }
        public Color[] GetPixels() => GetPixels(0, 0, w, h);
        public Color[] GetPixels(int x, int y, int bw, int bh)
        {
            var r = new Color[bw * bh];
            for (int j = 0; j < bh; j++)
                for (int i = 0; i < bw; i++) r[j * bw + i] = Texel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] c) => SetPixels(0, 0, w, h, c);
        public void SetPixels(int x, int y, int bw, int bh, Color[] c)
        {
            for (int j = 0; j < bh; j++)
                for (int i = 0; i < bw; i++) SetPixel(x + i, y + j, c[j * bw + i]);
        }
        public Color32[] GetPixels32() => (Color32[])px.Clone();
        public void SetPixels32(Color32[] c) => Array.Copy(c, px, Math.Min(c.Length, px.Length));
        /// <summary>
        /// Does nothing here, because pixels are read straight from the array, and unlike Unity no
        /// mipmaps are built.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Texture src = RenderTexture.active;
            if (src == null) return;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    Put(destX + i, destY + j, src.Texel((int)source.x + i, (int)source.y + j));
        }

        /// <summary>
        /// Always reads four bytes per pixel in r, g, b, a order and stops quietly when the data
        /// runs out, unlike Unity, which lays out the bytes by the texture format.
        /// </summary>
        public void LoadRawTextureData(byte[] data)
        {
            for (int i = 0; i < px.Length && i * 4 + 3 < data.Length; i++)
                px[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
        }
        public byte[] GetRawTextureData()
        {
            var d = new byte[px.Length * 4];
            for (int i = 0; i < px.Length; i++)
            {
                d[i * 4] = px[i].r;
                d[i * 4 + 1] = px[i].g;
                d[i * 4 + 2] = px[i].b;
                d[i * 4 + 3] = px[i].a;
            }
            return d;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        static RenderTexture() => EngineLoop.OnReset += () => active = null;
        public RenderTexture(int width, int height, int depth)
        {
            Alloc(width, height);
            this.depth = depth;
        }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        /// <summary>
        /// No pooling happens: GetTemporary always allocates, and ReleaseTemporary and Release do
        /// nothing, unlike Unity, which reuses temporary textures.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
        public void Release() { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // A null dest returns without any work here, unlike Unity, where a null destination
            // blits to the screen.
            if (source == null || dest == null) return;
            for (int y = 0; y < dest.h; y++)
                for (int x = 0; x < dest.w; x++)
                    dest.px[y * dest.w + x] = source.Sample((x + 0.5f) / dest.w, (y + 0.5f) / dest.h);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
    }

    public static class ImageConversion
    {
        static readonly byte[] Sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static readonly uint[] CrcTable = new uint[256];

        static ImageConversion()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ c >> 1 : c >> 1;
                CrcTable[n] = c;
            }
        }

        internal static uint Crc(ReadOnlySpan<byte> d)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in d) c = CrcTable[(c ^ b) & 0xFF] ^ c >> 8;
            return c ^ 0xFFFFFFFF;
        }

        static int BE(byte[] d, int p) => d[p] << 24 | d[p + 1] << 16 | d[p + 2] << 8 | d[p + 3];
        static void Put32(Span<byte> d, int v)
        {
            d[0] = (byte)(v >> 24);
            d[1] = (byte)(v >> 16);
            d[2] = (byte)(v >> 8);
            d[3] = (byte)v;
        }

        static void Chunk(Stream o, string type, byte[] body)
        {
            var b = new byte[body.Length + 12];
            Put32(b, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            body.CopyTo(b, 8);
            Put32(b.AsSpan(b.Length - 4), (int)Crc(b.AsSpan(4, body.Length + 4)));
            o.Write(b);
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height, ch = tex.format == TextureFormat.RGB24 ? 3 : 4;
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * ch];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = tex.px[y * w + x];
                        int o = 1 + x * ch;
                        row[o] = c.r;
                        row[o + 1] = c.g;
                        row[o + 2] = c.b;
                        if (ch == 4) row[o + 3] = c.a;
                    }
                    z.Write(row);
                }
            }
            var ihdr = new byte[13];
            Put32(ihdr, w);
            Put32(ihdr.AsSpan(4), h);
            ihdr[8] = 8;
            ihdr[9] = (byte)(ch == 4 ? 6 : 2);
            var png = new MemoryStream();
            png.Write(Sig);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Accepts only 8-bit, non-interlaced PNG and returns false for anything else, unlike
        /// Unity, which also loads 16-bit PNG and JPG data. markNonReadable is ignored.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(Sig)) return false;
            try
            {
                int w = 0, h = 0, depth = 0, type = 0, interlace = 0, p = 8;
                byte[] pal = null, trns = null;
                var idat = new MemoryStream();
                while (p + 12 <= data.Length)
                {
                    int len = BE(data, p);
                    string t = Encoding.ASCII.GetString(data, p + 4, 4);
                    var body = data.AsSpan(p + 8, len);
                    if (t == "IHDR")
                    {
                        w = BE(data, p + 8);
                        h = BE(data, p + 12);
                        depth = data[p + 16];
                        type = data[p + 17];
                        interlace = data[p + 20];
                    }
                    else if (t == "PLTE") pal = body.ToArray();
                    else if (t == "tRNS") trns = body.ToArray();
                    else if (t == "IDAT") idat.Write(body);
                    else if (t == "IEND") break;
                    p += 12 + len;
                }
                int ch = type switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
                if (depth != 8 || interlace != 0 || ch == 0 || w <= 0 || h <= 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                byte[] b = raw.GetBuffer();
                int stride = w * ch;
                if (raw.Length < (long)(stride + 1) * h) return false;
                var prev = new byte[stride];
                var cur = new byte[stride];
                tex.Reinitialize(w, h, TextureFormat.RGBA32, false);
                for (int y = 0; y < h; y++)
                {
                    int f = b[y * (stride + 1)];
                    Array.Copy(b, y * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= ch ? cur[i - ch] : 0, u = prev[i], c = i >= ch ? prev[i - ch] : 0;
                        cur[i] += (byte)(f switch { 1 => a, 2 => u, 3 => (a + u) / 2, 4 => Paeth(a, u, c), _ => 0 });
                    }
                    for (int x = 0; x < w; x++)
                    {
                        int o = x * ch, v = cur[o];
                        tex.px[(h - 1 - y) * w + x] = type switch
                        {
                            0 => new Color32((byte)v, (byte)v, (byte)v, 255),
                            2 => new Color32(cur[o], cur[o + 1], cur[o + 2], 255),
                            3 => new Color32(pal[v * 3], pal[v * 3 + 1], pal[v * 3 + 2], trns != null && v < trns.Length ? trns[v] : (byte)255),
                            4 => new Color32((byte)v, (byte)v, (byte)v, cur[o + 1]),
                            _ => new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]),
                        };
                    }
                    (prev, cur) = (cur, prev);
                }
                return true;
            }
            catch (Exception e) when (e is InvalidDataException or IndexOutOfRangeException or ArgumentException or NullReferenceException)
            {
                return false;
            }
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }
}
