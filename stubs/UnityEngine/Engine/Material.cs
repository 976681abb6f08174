// Part of the stand-in for the Unity engine: Material (shader, named properties kept in tables).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader m_Shader;
        private int m_RenderQueue = -1;
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private List<string> m_Keywords = new List<string>();

        /// A material of the shader with _Color white and an empty _MainTex, as Unity's common shaders.
        public Material(Shader shader)
        {
            m_Shader = shader;
            name = "";
            m_Colors["_Color"] = Color.white;
            m_Textures["_MainTex"] = null;
        }

        /// A copy of the source's shader and properties (name included).
        public Material(Material source)
        {
            name = "";
            if (source != null)
            {
                name = source.name;
                CopyFrom(source);
            }
        }

        /// A material from shader source text: the shader is the one named in `Shader "name"`.
        public Material(string contents)
        {
            name = "";
            string shaderName = null;
            if (contents != null)
            {
                Match m = Regex.Match(contents, "Shader\\s*\"([^\"]*)\"");
                if (m.Success)
                    shaderName = m.Groups[1].Value;
            }
            m_Shader = Shader.Find(string.IsNullOrEmpty(shaderName) ? "Custom/Material" : shaderName);
            m_Colors["_Color"] = Color.white;
            m_Textures["_MainTex"] = null;
        }

        private void CopyFrom(Material source)
        {
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            m_Keywords = new List<string>(source.m_Keywords);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        // The tables are replaced on write, never changed in place: a copied component may share them.
        private static Dictionary<string, T> With<T>(Dictionary<string, T> table, string key, T value)
        {
            Dictionary<string, T> copy = new Dictionary<string, T>(table);
            copy[key] = value;
            return copy;
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors = With(m_Colors, propertyName, color);
        }

        /// The color set under that name; black when there is none.
        public Color GetColor(string propertyName)
        {
            Color c;
            if (m_Colors.TryGetValue(propertyName, out c))
                return c;
            Vector4 v;
            if (m_Vectors.TryGetValue(propertyName, out v))
                return new Color(v.x, v.y, v.z, v.w);
            return new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats = With(m_Floats, propertyName, value);
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures = With(m_Textures, propertyName, texture);
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            m_Scales = With(m_Scales, propertyName, scale);
        }

        /// True for a property set on the material (or given to it by its shader: _Color, _MainTex).
        public bool HasProperty(string propertyName)
        {
            if (propertyName == null)
                return false;
            return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName)
                || m_Textures.ContainsKey(propertyName) || m_Scales.ContainsKey(propertyName) || m_Offsets.ContainsKey(propertyName);
        }

        /// Copies every property of the source (the shader stays).
        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null)
                return;
            Shader keep = m_Shader;
            int queue = m_RenderQueue;
            CopyFrom(mat);
            m_Shader = keep;
            m_RenderQueue = queue;
        }

        /// Nothing is drawn: the pass is "set" and the call succeeds.
        public bool SetPass(int pass)
        {
            return true;
        }

        /// Instantiate's copy: its own property tables.
        internal override Object CloneObject()
        {
            Material m = new Material(this);
            return m;
        }
    }
}
