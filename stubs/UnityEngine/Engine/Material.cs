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

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// The queue set on the material, else the shader's.
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public int passCount
        {
            get { return 1; }
        }

        public string[] shaderKeywords
        {
            get { return m_Keywords.ToArray(); }
            set { m_Keywords = value != null ? new List<string>(value) : new List<string>(); }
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

        public float GetFloat(string propertyName)
        {
            float f;
            return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetInt(string propertyName, int value)
        {
            SetFloat(propertyName, value);
        }

        public int GetInt(string propertyName)
        {
            return (int)GetFloat(propertyName);
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            m_Vectors = With(m_Vectors, propertyName, vector);
        }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            if (m_Vectors.TryGetValue(propertyName, out v))
                return v;
            Color c;
            if (m_Colors.TryGetValue(propertyName, out c))
                return new Vector4(c.r, c.g, c.b, c.a);
            return Vector4.zero;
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

        /// (1, 1) unless set.
        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return m_Scales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_Offsets = With(m_Offsets, propertyName, offset);
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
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

        public void EnableKeyword(string keyword)
        {
            if (!m_Keywords.Contains(keyword))
            {
                List<string> k = new List<string>(m_Keywords);
                k.Add(keyword);
                m_Keywords = k;
            }
        }

        public void DisableKeyword(string keyword)
        {
            List<string> k = new List<string>(m_Keywords);
            k.Remove(keyword);
            m_Keywords = k;
        }

        /// Nothing is drawn: the pass is "set" and the call succeeds.
        public bool SetPass(int pass)
        {
            return true;
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (KeyValuePair<string, Color> c in start.m_Colors)
            {
                Color e;
                if (end.m_Colors.TryGetValue(c.Key, out e))
                    SetColor(c.Key, Color.Lerp(c.Value, e, t));
            }
            foreach (KeyValuePair<string, float> f in start.m_Floats)
            {
                float e;
                if (end.m_Floats.TryGetValue(f.Key, out e))
                    SetFloat(f.Key, f.Value + (e - f.Value) * t);
            }
        }

        /// Instantiate's copy: its own property tables.
        internal override Object CloneObject()
        {
            Material m = new Material(this);
            return m;
        }
    }
}
