// Stand-in for Unity's rendering types (engine stand-in, stubs/UnityEngine): materials, shaders, renderers,
// meshes, sprites, textures, render textures, render settings and gradients. Nothing is drawn: a material
// keeps its named properties, a renderer its materials, a Texture2D its pixels or the image bytes it loaded
// (EncodeToPNG gives a real PNG), a Gradient evaluates its keys for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA8 = 47, ASTC_4x4 = 48
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7, DefaultHDR = 9, ARGBFloat = 11 }

    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public enum SpriteMeshType { FullRect, Tight }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class Texture : Object
    {
        public int width = 1, height = 1;

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount => 1;
        public Vector2 texelSize => new Vector2(width == 0 ? 0 : 1f / width, height == 0 ? 0 : 1f / height);
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        byte[] loadedBytes;

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool isReadable { get; private set; } = true;
        public override int mipmapCount => mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(width, height), 2)) : 1;
        readonly bool mipChain;

        internal Texture2D() : this(256, 256) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        /// <summary>
        /// The linear argument is ignored here; Unity uses it to create the texture in linear
        /// rather than sRGB colour space.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            this.mipChain = mipChain;
        }

        /// <summary>
        /// Each read builds a new 4x4 texture here, while Unity returns one built-in texture every
        /// time.
        /// </summary>
        public static Texture2D whiteTexture => Filled("white", Color.white);
        public static Texture2D blackTexture => Filled("black", Color.black);

        static Texture2D Filled(string name, Color c)
        {
            var t = new Texture2D(4, 4) { name = name };
            t.SetPixels(Enumerable.Repeat(c, 16).ToArray());
            return t;
        }

        /// <summary>The image bytes last loaded (null when the texture was built from pixels).</summary>
        public byte[] LoadedBytes => loadedBytes;

        Color32[] Pixels => pixels ??= new Color32[Math.Max(0, width * height)];

        /// <summary>Takes a PNG or JPEG: the texture takes its size and keeps the bytes; false for other data.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            if (!ImageSize(data, out int w, out int h)) return false;
            width = w;
            height = h;
            loadedBytes = (byte[])data.Clone();
            // The image is not decoded into pixels: after a load, GetPixel gives clear and
            // GetPixels an all-zero array, unlike Unity, which fills the texture with the decoded
            // image.
            pixels = null;
            isReadable = !markNonReadable;
            return true;
        }

        public bool LoadRawTextureData(byte[] data)
        {
            // The data is not copied into the texture; any non-null array counts as success,
            // whereas Unity loads the raw bytes as pixel data.
            pixels = null;
            loadedBytes = null;
            return data != null;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = null;
            loadedBytes = null;
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        public bool Reinitialize(int width, int height) => Resize(width, height);

        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        /// <summary>
        /// Only the flag changes; the pixels stay readable afterwards, while Unity frees the CPU
        /// copy so later reads fail.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) => isReadable = !makeNoLongerReadable;

        public void Compress(bool highQuality) { }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
            loadedBytes = null;
        }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return Color.clear;
            // Coordinates outside the texture are always clamped here; Unity clamps or repeats
            // them according to wrapMode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels == null ? Color.clear : (Color)pixels[y * width + x];
        }

        /// <summary>
        /// Gives the nearest pixel with no blending, unlike Unity, which interpolates between the
        /// four surrounding pixels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel(Mathf.FloorToInt(u * width), Mathf.FloorToInt(v * height));

        /// <summary>
        /// isReadable is never checked by the readers here, unlike Unity, which throws when reading
        /// a non-readable texture.
        /// </summary>
        public Color[] GetPixels() => Pixels.Select(p => (Color)p).ToArray();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < colors.Length && i < Pixels.Length; i++) pixels[i] = colors[i];
            loadedBytes = null;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < Pixels.Length; i++) pixels[i] = colors[i];
            loadedBytes = null;
        }

        /// <summary>Reads from the active render target: nothing is drawn, so the area is filled with clear pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, false);

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.clear);
        }

        /// <summary>The loaded PNG as it was, or a real PNG of the texture's pixels.</summary>
        public byte[] EncodeToPNG()
        {
            if (loadedBytes != null && loadedBytes.Length > 8 && loadedBytes[0] == 0x89 && loadedBytes[1] == 'P') return (byte[])loadedBytes.Clone();
            return Png.Encode(Math.Max(1, width), Math.Max(1, height), pixels);
        }

        /// <summary>No JPEG encoder: the loaded bytes when they are a JPEG, otherwise a PNG of the pixels.</summary>
        public byte[] EncodeToJPG() => EncodeToJPG(75);

        public byte[] EncodeToJPG(int quality)
        {
            if (loadedBytes != null && loadedBytes.Length > 2 && loadedBytes[0] == 0xFF && loadedBytes[1] == 0xD8) return (byte[])loadedBytes.Clone();
            return EncodeToPNG();
        }

        internal override void AfterClone()
        {
            if (pixels != null) pixels = (Color32[])pixels.Clone();
        }
    }

    /// <summary>A plain PNG writer (RGBA, 8 bits, no filter), so encoded textures are valid image files.</summary>
    static class Png
    {
        static readonly uint[] crcTable = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        static uint Crc(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = crcTable[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void BigEndian(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            BigEndian(s, (uint)data.Length);
            var block = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) block[i] = (byte)type[i];
            Array.Copy(data, 0, block, 4, data.Length);
            s.Write(block, 0, block.Length);
            BigEndian(s, Crc(block, 0, block.Length));
        }

        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            using (var raw = new MemoryStream())
            {
                // PNG rows run top to bottom; Unity's pixel rows run bottom to top.
                for (int y = height - 1; y >= 0; y--)
                {
                    raw.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        var p = pixels != null && y * width + x < pixels.Length ? pixels[y * width + x] : default;
                        raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b); raw.WriteByte(p.a);
                    }
                }
                byte[] compressed;
                using (var z = new MemoryStream())
                {
                    using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
                    compressed = z.ToArray();
                }
                using (var png = new MemoryStream())
                {
                    png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                    var header = new byte[13];
                    header[0] = (byte)(width >> 24); header[1] = (byte)(width >> 16); header[2] = (byte)(width >> 8); header[3] = (byte)width;
                    header[4] = (byte)(height >> 24); header[5] = (byte)(height >> 16); header[6] = (byte)(height >> 8); header[7] = (byte)height;
                    header[8] = 8; header[9] = 6;
                    Chunk(png, "IHDR", header);
                    Chunk(png, "IDAT", compressed);
                    Chunk(png, "IEND", new byte[0]);
                    return png.ToArray();
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
        bool created;

        internal RenderTexture() : this(256, 256, 24) { }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { }

        public bool Create() => created = true;

        public bool IsCreated() => created;

        public void Release() => created = false;

        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height) => GetTemporary(width, height, 0);

        /// <summary>
        /// Every call builds a new texture, with no pooling, while Unity hands back a free pooled
        /// texture of the same description where it has one.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer) { name = "TempBuffer" };

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };

        /// <summary>
        /// Only marks the texture as not created; there is no pool to return it to, unlike Unity.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        internal Shader() { }

        /// <summary>Every shader name is known: each gives one blank shader of that name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unity returns null for a shader name it does not have, but here any non-null name
            // gives a shader.
            if (!found.TryGetValue(name, out var s) || IsNull(s)) found[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        internal static string NameOf(int id) => ids.FirstOrDefault(p => p.Value == id).Key ?? "#" + id;

        public bool isSupported => true;

        /// <summary>
        /// A fixed value for every shader here; Unity reports the queue declared by the shader.
        /// </summary>
        public int renderQueue => 2000;

        public static void EnableKeyword(string keyword) { }

        public static void DisableKeyword(string keyword) { }

        /// <summary>
        /// The global setters keep nothing, so Material getters never see global values, unlike
        /// Unity.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) { }

        public static void SetGlobalColor(string name, Color value) { }

        public static void SetGlobalTexture(string name, Texture value) { }
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public bool enableInstancing { get; set; }

        internal Material() { shader = Shader.Find("Standard"); }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            name = source.name;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            properties = new Dictionary<string, object>(mat.properties);
            keywords = new HashSet<string>(mat.keywords);
            renderQueue = mat.renderQueue;
        }

        internal override void AfterClone()
        {
            properties = new Dictionary<string, object>(properties);
            keywords = new HashSet<string>(keywords);
        }

        T Get<T>(string name, T fallback) => properties.TryGetValue(name, out var v) && v is T t ? t : fallback;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords { get => keywords.ToArray(); set => keywords = new HashSet<string>(value ?? new string[0]); }

        /// <summary>
        /// Only names already set on this material, plus _Color and _MainTex, count as present,
        /// unlike Unity, which checks the shader's declared properties.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public bool HasProperty(int nameID) => HasProperty(Shader.NameOf(nameID));

        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int nameID) => GetColor(Shader.NameOf(nameID));

        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetTexture(int nameID, Texture value) => SetTexture(Shader.NameOf(nameID), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int nameID) => GetTexture(Shader.NameOf(nameID));

        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));

        public void SetInt(string name, int value) => properties[name] = (float)value;
        public void SetInt(int nameID, int value) => SetInt(Shader.NameOf(nameID), value);
        public int GetInt(string name) => (int)Get(name, 0f);
        public int GetInt(int nameID) => GetInt(Shader.NameOf(nameID));

        public void SetVector(string name, Vector4 value) => properties[name] = value;
        public void SetVector(int nameID, Vector4 value) => SetVector(Shader.NameOf(nameID), value);
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public Vector4 GetVector(int nameID) => GetVector(Shader.NameOf(nameID));

        public void SetMatrix(string name, Matrix4x4 value) => properties[name] = value;
        public Matrix4x4 GetMatrix(string name) => Get(name, Matrix4x4.identity);

        public void SetTextureOffset(string name, Vector2 value) => properties[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => properties[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        /// <summary>
        /// Only the main colour is blended here; Unity interpolates every colour and float property
        /// of the two materials.
        /// </summary>
        public void Lerp(Material start, Material end, float t) => color = Color.Lerp(start.color, end.color, t);
    }

    public class Sprite : Object
    {
        Texture2D tex;

        public Rect rect { get; private set; } = new Rect(0, 0, 256, 256);
        public Vector2 pivot { get; private set; } = new Vector2(128, 128);
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        /// <summary>The sprite's texture; a placeholder sprite gets a blank one of its size.</summary>
        public Texture2D texture => tex ??= new Texture2D((int)rect.width, (int)rect.height) { name = name };

        public Rect textureRect => rect;

        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
            => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
            => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);

        /// <summary>A sprite over part of a texture; the pivot is given in 0..1 of the rectangle, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (IsNull(texture)) throw new ArgumentNullException(nameof(texture));
            return new Sprite
            {
                tex = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
                name = texture.name,
            };
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] shared = new Material[0];
        bool[] instanced = new bool[0];
        [SerializeField] bool enabledFlag = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] bool m_ReceiveShadows = true;

        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        /// <summary>
        /// This ID is kept apart from sortingLayerName, so setting one does not change the other,
        /// unlike Unity, where both name the same layer.
        /// </summary>
        public int sortingLayerID { get; set; }
        public ShadowCastingMode shadowCastingMode { get => m_CastShadows; set => m_CastShadows = value; }
        public bool receiveShadows { get => m_ReceiveShadows; set => m_ReceiveShadows = value; }
        public int lightmapIndex { get; set; } = -1;

        /// <summary>
        /// True whenever the renderer is enabled and its object is active, unlike Unity, where it
        /// needs the renderer to be seen by some camera.
        /// </summary>
        public bool isVisible => enabledFlag && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>The first material, shared with every renderer that uses it.</summary>
        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set
            {
                shared = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = new bool[shared.Length];
            }
        }

        /// <summary>This renderer's own copy of its first material, made on first use (like Unity).</summary>
        public Material material
        {
            get
            {
                if (shared.Length == 0) sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                return Own(0);
            }
            set
            {
                sharedMaterial = value;
                if (instanced.Length > 0 && value != null) instanced[0] = true;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) Own(i);
                return (Material[])shared.Clone();
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < instanced.Length; i++) instanced[i] = true;
            }
        }

        Material Own(int i)
        {
            if (instanced == null || instanced.Length != shared.Length) instanced = new bool[shared.Length];
            if (!instanced[i] && shared[i] != null)
            {
                shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                instanced[i] = true;
            }
            return shared[i];
        }

        /// <summary>World bounds of the renderer: its local bounds moved by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                var local = LocalBounds();
                var t = transform;
                var result = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                var e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    var corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    result.Encapsulate(t.TransformPoint(corner));
                }
                return result;
            }
        }

        public Bounds localBounds => LocalBounds();

        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.one);
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            var filter = GetComponent<MeshFilter>();
            var mesh = filter != null ? filter.sharedMesh : null;
            return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        /// <summary>
        /// The position is ignored and positionCount is not checked, unlike Unity, which stores
        /// each point for drawing and GetPosition.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public SpriteDrawMode drawMode;
        public Vector2 size = Vector2.one;

        internal override Bounds LocalBounds()
            => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshInstance;
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (meshInstance == null || meshInstance != sharedMesh)
                {
                    meshInstance = sharedMesh != null ? Instantiate(sharedMesh) : new Mesh();
                    sharedMesh = meshInstance;
                }
                return meshInstance;
            }
            set
            {
                sharedMesh = value;
                meshInstance = value;
            }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Bounds meshBounds = new Bounds(Vector3.zero, Vector3.one);

        public Mesh() { }

        public Vector3[] vertices
        {
            get => (Vector3[])verts.Clone();
            set
            {
                verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so editing it changes the mesh directly;
        /// Unity returns a copy. The same holds for normals, uv, uv2, colors and colors32.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int vertexCount => verts.Length;
        public int subMeshCount { get; set; } = 1;
        public Bounds bounds { get => meshBounds; set => meshBounds = value; }

        public void Clear()
        {
            // uv2, colors32, subMeshCount and the bounds are left as they were here, while Unity's
            // Clear removes all vertex data.
            verts = new Vector3[0];
            triangles = new int[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { meshBounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            meshBounds = b;
        }

        /// <summary>
        /// Gives zero vectors, one for each vertex, instead of normals computed from the triangles
        /// as Unity does.
        /// </summary>
        public void RecalculateNormals() => normals = new Vector3[verts.Length];

        public void RecalculateTangents() { }

        public void Optimize() { }

        public void MarkDynamic() { }

        public void UploadMeshData(bool markNoLongerReadable) { }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();

        /// <summary>
        /// The submesh index is ignored, so each call replaces the mesh's whole triangle list;
        /// Unity sets only that submesh.
        /// </summary>
        public void SetTriangles(int[] tris, int submesh) => triangles = tris;

        public void SetTriangles(List<int> tris, int submesh) => triangles = tris.ToArray();

        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();

        /// <summary>
        /// Every channel other than 0 writes uv2, while Unity maps channel 1 to uv2, 2 to uv3 and
        /// so on.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }

        internal override void AfterClone()
        {
            verts = (Vector3[])verts.Clone();
        }
    }

    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color ambientSkyColor { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static AmbientMode ambientMode { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }

    public static class Graphics
    {
        /// <summary>
        /// No copy is made into the destination, unlike Unity, which renders the source into it,
        /// through the material when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }

        public static void Blit(Texture source, RenderTexture dest, Material mat) { }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>Colour and alpha keys over 0..1; Evaluate blends between them (or steps, in Fixed mode) like Unity.</summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] colorKeyList = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] alphaKeyList = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])colorKeyList.Clone();
            set => colorKeyList = value == null || value.Length == 0 ? new[] { new GradientColorKey(Color.white, 0f) } : value.OrderBy(k => k.time).ToArray();
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])alphaKeyList.Clone();
            set => alphaKeyList = value == null || value.Length == 0 ? new[] { new GradientAlphaKey(1f, 0f) } : value.OrderBy(k => k.time).ToArray();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            var c = Sample(colorKeyList, k => k.time, k => (Vector4)k.color, time);
            var a = Sample(alphaKeyList, k => k.time, k => new Vector4(k.alpha, 0, 0, 0), time);
            return new Color(c.x, c.y, c.z, a.x);
        }

        Vector4 Sample<T>(T[] keys, Func<T, float> timeOf, Func<T, Vector4> valueOf, float t)
        {
            if (t <= timeOf(keys[0])) return valueOf(keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                float t1 = timeOf(keys[i]);
                if (t <= t1)
                {
                    if (mode == GradientMode.Fixed) return valueOf(keys[i]);
                    float t0 = timeOf(keys[i - 1]);
                    float f = t1 > t0 ? (t - t0) / (t1 - t0) : 1f;
                    return Vector4.Lerp(valueOf(keys[i - 1]), valueOf(keys[i]), f);
                }
            }
            return valueOf(keys[keys.Length - 1]);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }

    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
}
