// Stand-in for UnityEngine's Renderer, Material and Shader (no engine here): material state is kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_material;
        /// <summary>
        /// Returns the assigned material itself or a blank new one; Unity's getter hands back a
        /// per-renderer copy of the shared material.
        /// </summary>
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_textures = new Dictionary<string, Texture>(source.m_textures);
            m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
            m_scales = new Dictionary<string, Vector2>(source.m_scales);
            m_colors = new Dictionary<string, Color>(source.m_colors);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Texture GetTexture(string name) { return m_textures.TryGetValue(name, out Texture t) ? t : null; }
        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
        public Vector2 GetTextureOffset(string name) { return m_offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureOffset(string name, Vector2 value) { m_offsets[name] = value; }
        public Vector2 GetTextureScale(string name) { return m_scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
        public void SetTextureScale(string name, Vector2 value) { m_scales[name] = value; }
        public Color GetColor(string name) { return m_colors.TryGetValue(name, out Color c) ? c : Color.clear; }
        public void SetColor(string name, Color value) { m_colors[name] = value; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always a new shader; Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
