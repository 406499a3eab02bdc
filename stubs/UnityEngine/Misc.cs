// Stand-in for Unity's rendering holders: QualitySettings, RenderSettings, Terrain, Camera,
// renderers, Material, Shader, Texture/Texture2D, Sprite, TextMesh, LineRenderer, MeshFilter and
// Gizmos. Nothing is drawn: every value is kept as given. Texture2D keeps its size and writes a
// real PNG of blank pixels; LoadImage takes the size from a PNG or JPEG header.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount = 1;
        public static int masterTextureLimit;
        public static int antiAliasing;

        internal static void ResetValues()
        {
            vSyncCount = 1;
            masterTextureLimit = 0;
            antiAliasing = 0;
        }
    }

    public static class RenderSettings
    {
        public static bool fog;

        internal static void ResetValues()
        {
            fog = false;
        }
    }

    // Puts back the static values of the holders (Physics, audio, settings, web requests,
    // analytics) as at start; for the engine's reset between tests.
    internal static class Holders
    {
        internal static void ResetValues()
        {
            QualitySettings.ResetValues();
            RenderSettings.ResetValues();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            Physics.ClearHits();
            Networking.UnityWebRequest.RedirectHost = null;
        }
    }

    public class Terrain : Behaviour
    {
        public float detailObjectDensity = 1f;
        public float detailObjectDistance = 80f;
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;
        public float nearClipPlane = 0.3f;
        public float fieldOfView = 60f;

        // The first enabled camera, on an active object, tagged "MainCamera".
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // A perspective ray through the screen point (pixels, from the bottom left of Screen),
        // starting on the near plane.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
            float x = (Screen.width > 0 ? 2f * pos.x / Screen.width - 1f : 0f) * tan * aspect;
            float y = (Screen.height > 0 ? 2f * pos.y / Screen.height - 1f : 0f) * tan;
            Vector3 direction = transform.TransformDirection(new Vector3(x, y, 1f));
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name on every call, whereas Unity returns null for a name it
        /// can't find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Shader shader;
        public Vector2 mainTextureOffset;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            textures = new Dictionary<string, Texture>(source.textures);
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return textures.TryGetValue(name, out Texture value) ? value : null;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        private Material shared;
        private bool ownsMaterial;

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                ownsMaterial = false;
            }
        }

        // As in Unity, the first read gives this renderer its own copy of the shared material;
        // a renderer with none gets a new one.
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null);
                    ownsMaterial = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Fixed at two points: there is no positionCount to change it, as Unity's LineRenderer
        /// has.
        /// </summary>
        private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class MeshFilter : Component
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;

        public virtual int width => 0;

        public virtual int height => 0;
    }

    public class Texture2D : Texture
    {
        private int w;
        private int h;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored; nothing here keeps mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public override int width => w;

        public override int height => h;

        private void Resize(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
        }

        /// <summary>
        /// Does nothing, while Unity's Apply uploads the pixel data to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        // Takes width and height from a PNG or JPEG header; false, and nothing changes, for other data.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored, no pixels are read and format keeps its value, whereas
            // Unity decodes the image and sets the format from it.
            if (!ReadImageSize(data, out int width, out int height))
            {
                return false;
            }
            Resize(width, height);
            return true;
        }

        private static bool ReadImageSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null)
            {
                return false;
            }
            byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data.Length >= 24 && data.Take(8).SequenceEqual(pngSignature))
            {
                width = BigEndian(data, 16);
                height = BigEndian(data, 20);
                return width > 0 && height > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        private static int BigEndian(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }

        // A real PNG (8-bit RGBA) of the blank pixels: each row is a filter byte and 4 zero bytes a pixel.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream(new byte[h * (1 + 4 * w)]);
            var packed = new MemoryStream();
            using (var zlib = new ZLibStream(packed, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(zlib);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteBigEndian(header, 0, w);
            WriteBigEndian(header, 4, h);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string type, byte[] body)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, body.Length);
            png.Write(length);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            png.Write(typeBytes);
            png.Write(body);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32(typeBytes.Concat(body)));
            png.Write(crc);
        }

        private static uint Crc32(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        // In pixels from the rect's bottom left, as in Unity.
        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                name = texture != null ? texture.name : "",
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
