// Stand-in for the Unity engine (UnityEngine): materials, meshes, renderers, particles, cameras, textures and sound.
// No renderer is rebuilt: pictures are blank, but a PNG is written for real at the right size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var f) ? f : 0;
        public void SetTexture(string property, Texture value) => textures[property] = value;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;

        /// <summary>Reading it gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = false; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        List<Vector3> verts = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        int[] tris = new int[0];

        public Mesh() { }
        internal Mesh(Mesh source) { name = source.name; verts = source.verts.ToList(); uvs = source.uvs.ToList(); tris = source.tris.ToArray(); bounds = source.bounds; }

        public Vector3[] vertices { get => verts.ToArray(); set => verts = value.ToList(); }
        public Vector2[] uv { get => uvs.ToArray(); set => uvs = value.ToList(); }
        public int[] triangles { get => tris.ToArray(); set => tris = value.ToArray(); }
        /// <summary>
        /// Normals can be filled only by RecalculateNormals in this stub, while Unity also lets
        /// callers assign them.
        /// </summary>
        public Vector3[] normals { get; private set; } = new Vector3[0];
        public Bounds bounds { get; set; }

        /// <summary>
        /// The submesh argument is ignored and every triangle comes back, unlike Unity, which
        /// returns only the triangles of that submesh.
        /// </summary>
        public int[] GetTriangles(int submesh) => triangles;
        /// <summary>
        /// The submesh argument is ignored and the whole index list is replaced, whereas Unity sets
        /// only the triangles of that submesh.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) => tris = triangles.ToArray();
        public void SetVertices(List<Vector3> inVertices) => verts = inVertices.ToList();
        public void SetUVs(int channel, List<Vector2> inUVs) => uvs = inUVs.ToList();
        public void MarkDynamic() { }

        public void RecalculateBounds()
        {
            if (verts.Count == 0) { bounds = default; return; }
            Vector3 min = verts.Aggregate(Vector3.Min), max = verts.Aggregate(Vector3.Max);
            bounds = new Bounds((min + max) / 2, max - min);
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Count];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = verts[tris[i]], b = verts[tris[i + 1]], c = verts[tris[i + 2]], face = Vector3.Cross(b - a, c - a);
                n[tris[i]] += face; n[tris[i + 1]] += face; n[tris[i + 2]] += face;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool ownMesh;

        /// <summary>Reading it gives this filter its own copy of the mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownMesh && sharedMesh != null) { sharedMesh = new Mesh(sharedMesh); ownMesh = true; }
                return sharedMesh;
            }
        }
    }

    public class ParticleSystem : Component
    {
        internal float rate = 10;
        /// <summary>
        /// Play does nothing in this stub, while Unity's starts the system emitting particles.
        /// </summary>
        public void Play() { }
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public float rate { get => system.rate; set => system.rate = value; }
        }
    }

    public class Projector : Behaviour
    {
        public Material material;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>No renderer is rebuilt, so what is read is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels);
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class Camera : Behaviour
    {
        public bool hdr;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isEnabled && c.tag == "MainCamera");
        /// <summary>
        /// Render draws nothing, unlike Unity, which renders the camera's view, into targetTexture
        /// when one is set.
        /// </summary>
        public void Render() { }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.white;
    }

    public class Canvas : Behaviour { }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Prints what plays and at what volume.</summary>
        public void Play() => Console.WriteLine($"[sound] {name} (volume {AudioListener.volume})");
    }
}
