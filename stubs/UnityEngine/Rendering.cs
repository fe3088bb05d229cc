// Stand-in for the Unity engine: assets (Sprite, Texture, Material, Mesh, AudioClip), renderers, colliders and
// the camera. Plain: state is kept, nothing is drawn or simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public partial class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public partial class Texture2D : Texture
    {
        Color32[] pixels = new Color32[1];
        public byte[] EncodedData { get; private set; }
        public Texture2D() { }
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) => this.format = format;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool Resize(int w, int h) { width = Math.Max(1, w); height = Math.Max(1, h); pixels = new Color32[width * height]; return true; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// Nothing is read in this stub. Unity copies pixels from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        /// <summary>Keeps the encoded bytes; width and height are read from a PNG or JPEG header when present.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length == 0) return false;
            EncodedData = data;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
                Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) break;
                    int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3) { Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]); break; }
                    i += 2 + len;
                }
            }
            // Any non-empty data gives true, and if it is neither PNG nor JPEG the size stays
            // unchanged. The pixels are left blank in either case, unlike Unity, which decodes
            // them and returns false for data it cannot load.
            return true;
        }
        /// <summary>
        /// After LoadImage the loaded bytes come back unchanged, even JPEG bytes. Unity encodes the
        /// current pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() => EncodedData ?? PngOf(this);

        /// <summary>A minimal valid PNG of the texture's size (stored, uncompressed).</summary>
        static byte[] PngOf(Texture2D t)
        {
            var raw = new List<byte>();
            for (int y = t.height - 1; y >= 0; y--)
            {
                raw.Add(0);
                for (int x = 0; x < t.width; x++) { Color32 c = t.pixels[y * t.width + x]; raw.AddRange(new[] { c.r, c.g, c.b, c.a }); }
            }
            using var ms = new System.IO.MemoryStream();
            void Chunk(string type, byte[] body)
            {
                byte[] len = BitConverter.GetBytes(body.Length); Array.Reverse(len);
                ms.Write(len);
                byte[] tb = System.Text.Encoding.ASCII.GetBytes(type);
                ms.Write(tb); ms.Write(body);
                byte[] crc = BitConverter.GetBytes(System.IO.Hashing.Crc32Compat.Compute(tb.Concat(body).ToArray())); Array.Reverse(crc);
                ms.Write(crc);
            }
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] ihdr = new byte[13];
            byte[] w = BitConverter.GetBytes(t.width), h = BitConverter.GetBytes(t.height); Array.Reverse(w); Array.Reverse(h);
            w.CopyTo(ihdr, 0); h.CopyTo(ihdr, 4); ihdr[8] = 8; ihdr[9] = 6;
            Chunk("IHDR", ihdr);
            using (var z = new System.IO.MemoryStream())
            {
                using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) zs.Write(raw.ToArray());
                Chunk("IDAT", z.ToArray());
            }
            Chunk("IEND", new byte[0]);
            return ms.ToArray();
        }
    }

    public enum RenderTextureFormat { ARGB32, Depth, Default = 7 }
    public partial class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) => new RenderTexture(width, height, depth);
        public static void ReleaseTemporary(RenderTexture rt) { }
    }

    public enum SpriteMeshType { FullRect, Tight }
    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
    }

    public class Shader : Object
    {
        /// <summary>
        /// A new shader is returned for any name. Unity returns null when no shader of that name
        /// exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) => this.shader = shader;
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out object v) ? (Color)v : Color.white;
        public void SetTexture(string n, Texture t) => props[n] = t;
        /// <summary>
        /// The id is stored under its digits, so it never reaches the entry that the name-keyed
        /// methods use. In Unity, an id from Shader.PropertyToID names the same property as the
        /// string.
        /// </summary>
        public void SetTexture(int id, Texture t) => props[id.ToString()] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out object v) ? v as Texture : null;
        public void SetFloat(string n, float f) => props[n] = f;
        public void SetFloat(int id, float f) => props[id.ToString()] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out object v) ? (float)v : 0f;
        public void SetInt(string n, int i) => props[n] = (float)i;
    }

    public partial class Mesh : Object
    {
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        /// <summary>
        /// The submesh index is ignored, unlike Unity.
        /// </summary>
        public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
        public void SetTriangles(int[] t, int submesh) => triangles = t;
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get; set; } = 44100;
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        /// <summary>
        /// The data array is left untouched. Unity fills it with the clip's samples.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples) => true;
    }

    public partial class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// The shared array entry is returned. Unity's material getter gives the renderer its own
        /// copy.
        /// </summary>
        public Material material { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
        public Material[] sharedMaterials { get => mats; set => mats = value ?? new Material[0]; }
        /// <summary>
        /// Centred on the transform, with the lossy scale as its size whatever the mesh, unlike
        /// Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public int sortingOrder { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } = new Mesh(); }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public bool flipX { get; set; } }
    public class MeshFilter : Component
    {
        Mesh m = new Mesh();
        /// <summary>
        /// The same mesh as sharedMesh is returned. Unity's mesh getter gives the filter its own
        /// copy.
        /// </summary>
        public Mesh mesh { get => m; set => m = value; }
        public Mesh sharedMesh { get => m; set => m = value; }
    }

    public partial class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera current => main;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public void Render() { }

        /// <summary>A pinhole projection of the camera's transform onto the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float z = local.z == 0f ? 1e-5f : local.z;
            return new Vector3(Screen.width / 2f + local.x * f / z, Screen.height / 2f + local.y * f / z, local.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            var dir = new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}

namespace UnityEngine.Rendering
{
}

namespace System.IO.Hashing
{
    /// <summary>CRC-32 for the PNG chunks that Texture2D writes.</summary>
    internal static class Crc32Compat
    {
        static readonly uint[] table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();
        public static uint Compute(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data) c = table[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFF;
        }
    }
}

namespace UnityEngine
{
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public partial class RenderTexture
    {
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depth);
    }

    public static class Graphics
    {
        /// <summary>Copies the source's size onto the destination; nothing is drawn.</summary>
        public static void Blit(Texture source, RenderTexture dest) { if (source != null && dest != null) { dest.width = source.width; dest.height = source.height; } }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public partial class Rigidbody
    {
        public bool automaticCenterOfMass { get; set; } = true;
        public bool automaticInertiaTensor { get; set; } = true;
    }

    /// <summary>The system clipboard; copies are kept in GUIUtility.systemCopyBuffer.</summary>
    public class TextEditor
    {
        public string text { get; set; } = "";
        public void SelectAll() { }
        public void Copy() => GUIUtility.systemCopyBuffer = text;
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";
    }

    public sealed class GraphicsBuffer
    {
        public enum Target { Vertex = 1, Index = 2 }
    }
}
