// Stand-in for Unity (renderers, materials, shaders, textures, sprites, meshes): plain replacement written for MystMod's host; not the real code.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        internal Shader() { }

        /// <summary>
        /// Any name gives a shader here, made on first request and reused afterwards; Unity's
        /// Shader.Find returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!byName.TryGetValue(name, out var s) || !s) byName[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object { internal Texture() { } }

    public class Texture2D : Texture { internal Texture2D() { } }

    public class Mesh : Object { }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; internal set; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();
        [NoCopy] internal Renderer owner; // the renderer whose .material this is

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            props = new Dictionary<string, object>(source.props);
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : default;
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void Clear() => values.Clear();
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) && v is Color c ? c : default;
    }

    public class Renderer : Component
    {
        private Dictionary<string, object> block = new Dictionary<string, object>();

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        // Reading .material gives this renderer its own copy of the shared material (once), as Unity does.
        public Material material
        {
            get
            {
                Material m = sharedMaterial;
                if (m && m.owner != this) sharedMaterial = m = new Material(m) { name = m.name + " (Instance)", owner = this };
                return m ? m : null;
            }
            set { sharedMaterial = value; if (value) value.owner = this; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = new Dictionary<string, object>(properties.values);
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.values.Clear();
            foreach (var kv in block) dest.values[kv.Key] = kv.Value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer { }
}
