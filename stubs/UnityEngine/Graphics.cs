// Stand-in for the Unity engine (not rebuilt; no renderer): textures with real PNG reading and writing, materials, cameras, renderers and colliders.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's textures, materials, renderers, colliders, raycasts and camera without any
    /// rendering. Texture2D keeps its pixels in memory, bottom row first, and Png turns them into
    /// PNG bytes and back. Physics and Camera map flat screen pixels straight onto world units.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Pixels kept bottom row first, as Unity keeps them; PNG read and written for real.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Reset(width, height);
        }
        private void Reset(int w, int h)
        {
            width = w;
            height = h;
            pixels = Enumerable.Repeat(new Color(1, 1, 1, 1), w * h).ToArray();
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return block;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: wrong number of pixels");
            pixels = (Color[])colors.Clone();
        }
        /// <summary>
        /// Apply does nothing here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>
        /// Only 8-bit, non-interlaced PNG loads here, and anything else gives false, whereas Unity
        /// also reads JPG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Png png = Png.Decode(data);
            if (png == null) return false;
            width = png.width;
            height = png.height;
            pixels = png.pixels;
            format = png.hasAlpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            return true;
        }
        public byte[] EncodeToPNG() { return Png.Encode(width, height, pixels); }
    }

    internal class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        public int width, height;
        public bool hasAlpha;
        public Color[] pixels;

        public static Png Decode(byte[] data)
        {
            if (data == null || data.Length < 33 || !data.Take(8).SequenceEqual(Signature)) return null;
            int pos = 8, bitDepth = 0, colorType = 0, interlace = 0;
            Png png = new Png();
            byte[] palette = null, paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int length = BigEndian(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (start + length > data.Length) return null;
                if (type == "IHDR")
                {
                    png.width = BigEndian(data, start);
                    png.height = BigEndian(data, start + 4);
                    bitDepth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE") palette = data.Skip(start).Take(length).ToArray();
                else if (type == "tRNS") paletteAlpha = data.Skip(start).Take(length).ToArray();
                else if (type == "IDAT") idat.Write(data, start, length);
                else if (type == "IEND") break;
                pos = start + length + 4;
            }
            if (bitDepth != 8 || interlace != 0 || png.width <= 0 || png.height <= 0) return null;
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (channels == 0 || (colorType == 3 && palette == null)) return null;
            byte[] raw;
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                using (MemoryStream outStream = new MemoryStream()) { z.CopyTo(outStream); raw = outStream.ToArray(); }
            }
            catch (InvalidDataException) { return null; }
            int stride = png.width * channels;
            if (raw.Length < (stride + 1) * png.height) return null;
            byte[] prev = new byte[stride], line = new byte[stride];
            png.pixels = new Color[png.width * png.height];
            png.hasAlpha = colorType == 4 || colorType == 6 || paletteAlpha != null;
            for (int y = 0; y < png.height; y++)
            {
                int filter = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    line[i] = (byte)(line[i] + add);
                }
                for (int x = 0; x < png.width; x++)
                {
                    int o = x * channels;
                    Color col;
                    if (colorType == 3)
                    {
                        int idx = line[o];
                        col = new Color(palette[idx * 3] / 255f, palette[idx * 3 + 1] / 255f, palette[idx * 3 + 2] / 255f,
                            paletteAlpha != null && idx < paletteAlpha.Length ? paletteAlpha[idx] / 255f : 1f);
                    }
                    else if (channels <= 2) col = new Color(line[o] / 255f, line[o] / 255f, line[o] / 255f, channels == 2 ? line[o + 1] / 255f : 1f);
                    else col = new Color(line[o] / 255f, line[o + 1] / 255f, line[o + 2] / 255f, channels == 4 ? line[o + 3] / 255f : 1f);
                    png.pixels[(png.height - 1 - y) * png.width + x] = col;
                }
                byte[] swap = prev; prev = line; line = swap;
            }
            return png;
        }

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f));
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            MemoryStream png = new MemoryStream();
            png.Write(Signature, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", compressed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc(head.Skip(4).Concat(body)));
            s.Write(crc, 0, 4);
        }

        private static uint Crc(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
        private static int BigEndian(byte[] d, int o) { return d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]; }
        private static void WriteBigEndian(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; properties = new Dictionary<string, object>(source.properties); }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string property, Color value) { properties[property] = value; }
        public void SetTexture(string property, Texture value) { properties[property] = value; }
        public Texture GetTexture(string property) { return properties.TryGetValue(property, out object v) ? (Texture)v : null; }
        public void SetVector(string property, Vector4 value) { properties[property] = value; }
        public void SetFloat(string property, float value) { properties[property] = value; }
    }

    public class Renderer : Component
    {
        private Material shared;
        public bool enabled = true;
        /// <summary>
        /// This hands back the stored material itself, whereas Unity's property makes a copy of the
        /// shared material for this renderer on first use.
        /// </summary>
        public Material material { get { return shared ?? (shared = new Material(Shader.Find("Standard"))); } set { shared = value; } }
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Bounds come only from the position and lossy scale, not from the collider's shape as in
        /// Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public static class Physics
    {
        /// <summary>Hits the nearest active collider whose bounds the ray crosses in x and y (the screens are flat).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity)
        {
            // Here the ray's direction and maxDistance play no part, and neither does the
            // layerMask of the overload below; Unity tests all three.
            hit = new RaycastHit();
            Collider best = null;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Bounds b = c.bounds;
                if (!c.enabled || ray.origin.x < b.min.x || ray.origin.x > b.max.x || ray.origin.y < b.min.y || ray.origin.y > b.max.y) continue;
                if (best == null || b.center.z < best.bounds.center.z) best = c;
            }
            if (best == null) return false;
            hit.collider = best;
            hit.point = new Vector3(ray.origin.x, ray.origin.y, best.bounds.center.z);
            return true;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(ray, out hit, maxDistance); }
    }

    /// <summary>An orthographic camera mapping screen pixels one to one onto world units.</summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Any enabled camera counts as main here; Unity takes the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
        public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * rect.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * rect.height); } }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.position + new Vector3(p.x - rect.x * Screen.width, p.y - rect.y * Screen.height, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 d = p - transform.position; return new Vector3(d.x + rect.x * Screen.width, d.y + rect.y * Screen.height, d.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p) - Vector3.forward * 1000f, Vector3.forward); }
    }
}
