// Part of the stand-in for the Unity engine: AssetBundle. Bundles hold no real assets: their contents are
// blank placeholders, made once per bundle and name when first loaded.
//
// A bundle's bytes are opaque: it holds its mainAsset (a blank GameObject named after the bundle's file,
// or "bundle") and "conchData" (loaded as a blank of the asked type; a ScriptableObject type is made with
// ScriptableObject.CreateInstance). A placeholder file may describe other contents in UTF-8 text:
//     UnityStandIn AssetBundle
//     name=GrayCloudyDaySkybox          (the main asset's name)
//     mainAsset=Cubemap                 (GameObject, Material, Texture2D, Cubemap, Mesh, ...)
//     asset=LightmapFar-0:Texture2D     (one line an asset: name[:type]; a type-less one takes the asked type)
// Contains and Load see only those names; LoadAll gives the named assets of the type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private const string Header = "UnityStandIn AssetBundle";

        private string m_MainName;
        private Type m_MainType = typeof(GameObject);
        private readonly List<KeyValuePair<string, Type>> m_Assets = new List<KeyValuePair<string, Type>>();
        private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
        private Object m_MainAsset;
        private bool m_Unloaded;

        private AssetBundle()
        {
        }

        internal static AssetBundle FromBytes(byte[] binary, string fileName)
        {
            AssetBundle b = new AssetBundle();
            b.m_MainName = string.IsNullOrEmpty(fileName) ? "bundle" : fileName;
            b.name = b.m_MainName;
            b.m_Assets.Add(new KeyValuePair<string, Type>("conchData", null));
            b.ReadDescription(binary);
            return b;
        }

        private void ReadDescription(byte[] binary)
        {
            if (binary == null || binary.Length < Header.Length)
                return;
            string text;
            try
            {
                text = Encoding.UTF8.GetString(binary);
            }
            catch (Exception)
            {
                return;
            }
            text = text.TrimStart('\uFEFF');
            if (!text.StartsWith(Header, StringComparison.Ordinal))
                return;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    continue;
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (key == "name" && value.Length > 0)
                {
                    m_MainName = value;
                    name = value;
                }
                else if (key == "mainAsset")
                {
                    Type t = EngineType(value);
                    if (t != null)
                        m_MainType = t;
                }
                else if (key == "asset" && value.Length > 0)
                {
                    int colon = value.LastIndexOf(':');
                    string n = colon > 0 ? value.Substring(0, colon) : value;
                    Type t = colon > 0 ? EngineType(value.Substring(colon + 1)) : null;
                    m_Assets.Add(new KeyValuePair<string, Type>(n, t));
                }
            }
        }

        private static Type EngineType(string typeName)
        {
            Type t = typeof(Object).Assembly.GetType("UnityEngine." + typeName.Trim());
            if (t == null)
                t = PlayerLoop.FindType(typeName.Trim());
            return t != null && typeof(Object).IsAssignableFrom(t) ? t : null;
        }

        /// A bundle of the bytes, ready at once.
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.bundle = binary != null ? FromBytes(binary, null) : null;
            r.done = true;
            return r;
        }

        /// The main asset: a blank placeholder (a GameObject asset unless the bundle says otherwise).
        public Object mainAsset
        {
            get
            {
                if (m_Unloaded)
                    return null;
                if (m_MainAsset == null)
                    m_MainAsset = MakePlaceholder(m_MainType, m_MainName);
                return m_MainAsset;
            }
        }

        public bool Contains(string name)
        {
            if (m_Unloaded || name == null)
                return false;
            if (name == m_MainName)
                return true;
            foreach (KeyValuePair<string, Type> a in m_Assets)
            {
                if (a.Key == name)
                    return true;
            }
            return false;
        }

        /// The named asset as a blank of its type (or, when the bundle does not type it, of the asked
        /// type); null when the bundle does not hold the name or the type does not match.
        public Object Load(string name, Type type)
        {
            if (m_Unloaded || name == null)
                return null;
            if (type == null)
                type = typeof(Object);
            if (name == m_MainName)
            {
                Object main = mainAsset;
                return type.IsInstanceOfType(main) ? main : null;
            }
            foreach (KeyValuePair<string, Type> a in m_Assets)
            {
                if (a.Key != name)
                    continue;
                Type t = a.Value ?? (type == typeof(Object) ? typeof(GameObject) : type);
                if (!type.IsAssignableFrom(t))
                    continue;
                string key = name + "|" + t.FullName;
                Object o;
                if (!m_Loaded.TryGetValue(key, out o) || o == null)
                {
                    o = MakePlaceholder(t, name);
                    m_Loaded[key] = o;
                }
                return o;
            }
            return null;
        }

        /// The assets of the type that the bundle names (the main asset included).
        public Object[] LoadAll(Type type)
        {
            List<Object> list = new List<Object>();
            if (m_Unloaded)
                return list.ToArray();
            Object main = mainAsset;
            if (main != null && type.IsInstanceOfType(main))
                list.Add(main);
            foreach (KeyValuePair<string, Type> a in m_Assets)
            {
                if (a.Value == null || !type.IsAssignableFrom(a.Value))
                    continue;
                Object o = Load(a.Key, a.Value);
                if (o != null && !list.Contains(o))
                    list.Add(o);
            }
            return list.ToArray();
        }

        /// Frees the bundle; with true also destroys what was loaded from it.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                if (m_MainAsset != null)
                    Object.DestroyImmediate(m_MainAsset, true);
                foreach (Object o in m_Loaded.Values)
                {
                    if (o != null)
                        Object.DestroyImmediate(o, true);
                }
            }
            m_Loaded.Clear();
            m_MainAsset = null;
            m_Unloaded = true;
        }

        /// A blank asset of the type named `name`.
        internal static Object MakePlaceholder(Type type, string name)
        {
            Object o;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject go = new GameObject(name);
                PlayerLoop.SetAsset(go, true);
                PlayerLoop.Refresh(go);
                return go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                o = ScriptableObject.CreateInstance(type);
            else if (type == typeof(Material))
                o = new Material(Shader.Find("Diffuse"));
            else if (type == typeof(Texture2D) || type == typeof(Texture))
                o = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            else if (type == typeof(Cubemap))
                o = new Cubemap();
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                PlayerLoop.SetAsset(go, true);
                o = go.GetComponent(type) ?? go.AddComponent(type);
                PlayerLoop.Refresh(go);
            }
            else
            {
                try
                {
                    o = (Object)Activator.CreateInstance(type, true);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            if (o != null)
                o.name = name;
            return o;
        }
    }
}
