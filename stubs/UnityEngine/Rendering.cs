// Engine stand-in: cameras, textures, materials, meshes, renderers and animation are not rebuilt;
// they hold what they are given. Texture2D.EncodeToPNG writes a real PNG of its (blank) pixels.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public static Camera main
        {
            // Any enabled camera qualifies here, where Unity returns the first enabled camera
            // tagged "MainCamera".
            get { return System.Array.Find(FindObjectsOfType<Camera>(), c => c.enabled); }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public void Render()
        {
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }

    public class Texture2D : Texture
    {
        readonly bool Alpha;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            Alpha = format == TextureFormat.RGBA32;
        }

        /// <summary>
        /// Copies nothing, where Unity reads from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            int bpp = Alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                // Each row is a zero filter byte and zero samples, so an RGBA32 texture encodes as
                // transparent black and an RGB24 one as opaque black.
                byte[] row = new byte[1 + width * bpp];
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, (byte)(Alpha ? 6 : 2), 0, 0, 0 });
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            crc = ~crc;
            s.Write(new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            s.Write(body);
            s.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create()
        {
            return true;
        }

        public void DiscardContents()
        {
        }
    }

    public static class RenderSettings
    {
        public static float fogEndDistance;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> Colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color color)
        {
            Colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            return Colors.TryGetValue(propertyName, out Color c) ? c : Color.black;
        }
    }

    public class Mesh : Object
    {
        Vector3[] Vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        // 정점을 넣으면 경계를 다시 계산한다
        public Vector3[] vertices
        {
            get { return Vertices; }
            set
            {
                Vertices = value;
                bounds = new Bounds(value.Length > 0 ? value[0] : Vector3.zero, Vector3.zero);
                foreach (Vector3 v in value)
                {
                    bounds.Encapsulate(v);
                }
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        string State;

        public void SetFloat(string name, float value)
        {
            Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return Floats.TryGetValue(name, out float v) ? v : 0;
        }

        public void Play(string stateName)
        {
            State = stateName;
        }

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            // Switches at once, while in Unity the current state stays the old one until the
            // transition ends.
            State = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { Name = State };
        }
    }

    public struct AnimatorStateInfo
    {
        internal string Name;

        public bool IsName(string name)
        {
            return Name == name;
        }
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        readonly Dictionary<string, AnimationState> States = new Dictionary<string, AnimationState>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Stays true for good, where Unity's isPlaying turns false once a non-looping clip
            // ends.
            isPlaying = true;
        }

        public AnimationState this[string name]
        {
            get
            {
                // Any name gets a new state with speed 1, where Unity returns null for a name with
                // no clip.
                if (!States.ContainsKey(name))
                {
                    States[name] = new AnimationState();
                }
                return States[name];
            }
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
