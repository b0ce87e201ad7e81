// Stand-in for the Unity engine: Material (a property dictionary), Shader (found by name), UnityEngine.Rendering enums.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Equal = 3, NotEqual = 6, Always = 8 }
    public enum StencilOp { Keep, Replace = 2 }
    [Flags] public enum ColorWriteMask { All = 15 }
}

namespace UnityEngine
{
    // One instance a name, so that shaders compare equal when found twice. No shader code exists here.
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        private Shader() { }
        private Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            // Any non-empty name gives a shader here, made the first time it is asked for; Unity
            // returns null for a name that no shader has.
            if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader(name);
            return s;
        }


        /// <summary>
        /// Always true in this stub, whereas Unity reports whether the shader can run on the
        /// current hardware.
        /// </summary>
        public bool isSupported { get { return true; } }

        // The queue the shader's name implies: transparent shaders draw after cut-out ones, which draw after opaque ones.
        public int renderQueue
        {
            get
            {
                // The queue comes from the name alone, whereas Unity takes it from the shader's
                // own Queue tag. A name such as "Custom/Glass" gives 2000 here, whatever its tag
                // says.
                if (name.IndexOf("Transparent", StringComparison.OrdinalIgnoreCase) >= 0 && name.IndexOf("Cutout", StringComparison.OrdinalIgnoreCase) < 0) return 3000;
                if (name.IndexOf("Cutout", StringComparison.OrdinalIgnoreCase) >= 0) return 2450;
                if (name.StartsWith("UI/", StringComparison.Ordinal)) return 3000;
                return 2000;
            }
        }
    }

    // Keeps every property set on it. A property exists once it has been given a value; colour and main
    // texture exist in every shader.
    public class Material : Object
    {
        private Shader m_Shader;
        private int m_RenderQueue = -1;
        private Dictionary<string, object> m_Props = new Dictionary<string, object>();
        private Dictionary<string, Vector4> m_ST = new Dictionary<string, Vector4>();
        internal Object m_Owner;

        private Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { m_Shader = shader; name = string.Empty; }

        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            m_Shader = source.m_Shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        /// <summary>
        /// Checks only _Color, _MainTex and what was set on this material, whereas Unity checks the
        /// properties the shader declares, whether or not they were set.
        /// </summary>
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || m_Props.ContainsKey(name) || m_ST.ContainsKey(name); }
        private T Get<T>(string name, T def)
        {
            object v;
            return m_Props.TryGetValue(name, out v) && v is T ? (T)v : def;
        }

        private void Set(string name, object value) { m_Props[name] = value; }

        public void SetColor(string name, Color value) { Set(name, value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name)
        {
            object v;
            if (!m_Props.TryGetValue(name, out v)) return 0f;
            return v is float ? (float)v : (v is int ? (int)v : 0f);
        }
        public void SetInt(string name, int value) { Set(name, (float)value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { Set(name, value); }
        public Texture GetTexture(string name) { Texture t = Get<Texture>(name, null); return t != null ? t : null; }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            m_ST[name] = new Vector4(value.x, value.y, st.z, st.w);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            m_ST[name] = new Vector4(st.x, st.y, value.x, value.y);
        }

        public Vector2 GetTextureScale(string name) { Vector4 st = GetST(name); return new Vector2(st.x, st.y); }
        public Vector2 GetTextureOffset(string name) { Vector4 st = GetST(name); return new Vector2(st.z, st.w); }

        private Vector4 GetST(string name)
        {
            Vector4 st;
            return m_ST.TryGetValue(name, out st) ? st : new Vector4(1f, 1f, 0f, 0f);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            m_Props = new Dictionary<string, object>(mat.m_Props);
            m_ST = new Dictionary<string, Vector4>(mat.m_ST);
            m_RenderQueue = mat.m_RenderQueue;
        }

        protected internal override Object CloneObject()
        {
            Material m = (Material)base.CloneObject();
            m.m_Props = new Dictionary<string, object>(m_Props);
            m.m_ST = new Dictionary<string, Vector4>(m_ST);
            m.m_Owner = null;
            return m;
        }
    }
}
