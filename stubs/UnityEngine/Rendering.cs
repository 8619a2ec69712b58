// Stand-in for the Unity engine (UnityEngine): renderers, materials, meshes, render textures, sprites, TextMesh and Gizmos.
// Nothing is drawn; they hold what the game sets. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Shader.Find never fails in this stub: it returns a new Shader carrying whatever name it
        /// is given, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float f) => props[n] = f;
        public void SetVector(string n, Vector4 v) => props[n] = v;
    }

    public class Mesh : Object
    {
        Color[] cols = new Color[0];
        public Mesh() { name = "Mesh"; }
        /// <summary>Vertex colours (copied in and out, as Unity does).</summary>
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])(value ?? new Color[0]).Clone(); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// Release has an empty body here, while Unity's Release frees the texture's hardware
        /// resources.
        /// </summary>
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Sprite(string name = "Sprite") { this.name = name; }
    }

    public class Renderer : Behaviour
    {
        Material[] shared = new Material[0];
        bool instanced;

        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { shared = new[] { value }; instanced = false; } }
        /// <summary>The renderer's own copy of its material, made on first use (as Unity does).</summary>
        public Material material { get => materials[0]; set => sharedMaterial = value; }
        public Material[] materials
        {
            get
            {
                if (shared.Length == 0) shared = new[] { new Material((Shader)null) };
                if (!instanced) { instanced = true; for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" }; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = false; }
        }
        internal override void OnCloned(Component source) { shared = (Material[])shared.Clone(); instanced = false; }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh here hands back sharedMesh itself, unlike Unity, which copies the shared
        /// mesh on first access and from then on returns that copy.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>Editor drawing; never shown.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
