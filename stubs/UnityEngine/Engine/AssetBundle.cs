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
//     size=0.9,2.1,0.24                 (a model: the main GameObject gets a box mesh of this size, standing on
//                                        its origin, and a MeshCollider)
//     child=R_Y_P90                     (one line a named sub-object of the model: the same box, with a MeshCollider
//                                        and a material of the same name)
//     conchData.subs=R_Y_P90            (asset.field=a,b: a string or string-list field of a ScriptableObject asset)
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
        private Vector3 m_Size;
        private readonly List<string> m_Children = new List<string>();
        private readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>();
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
                else if (key == "size")
                    m_Size = ParseVector(value);
                else if (key == "child" && value.Length > 0)
                    m_Children.Add(value);
                else if (key.IndexOf('.') > 0)
                    m_Fields[key] = value;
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
                {
                    m_MainAsset = MakePlaceholder(m_MainType, m_MainName);
                    if (m_Size != Vector3.zero && m_MainAsset is GameObject)
                        MakeModel((GameObject)m_MainAsset);
                }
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
                    SetFields(o, name);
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

        private static Vector3 ParseVector(string text)
        {
            string[] p = text.Split(',');
            float[] v = new float[3];
            for (int i = 0; i < 3 && i < p.Length; i++)
                float.TryParse(p[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v[i]);
            return new Vector3(v[0], v[1], v[2]);
        }

        /// The model placeholder: a box of the bundle's size with a MeshCollider, and each named child a
        /// box of its own with a MeshCollider.
        private void MakeModel(GameObject go)
        {
            go.AddComponent<MeshFilter>().sharedMesh = Box(m_Size);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            go.AddComponent<MeshCollider>();
            foreach (string n in m_Children)
            {
                GameObject c = new GameObject(n);
                PlayerLoop.SetAsset(c, true);
                c.transform.parent = go.transform;
                c.AddComponent<MeshFilter>().sharedMesh = Box(m_Size);
                c.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = n };
                c.AddComponent<MeshCollider>();
            }
            PlayerLoop.Refresh(go);
        }

        /// Sets the string and string-list fields the bundle gives the named asset.
        private void SetFields(Object o, string assetName)
        {
            foreach (KeyValuePair<string, string> f in m_Fields)
            {
                if (!f.Key.StartsWith(assetName + ".", StringComparison.Ordinal))
                    continue;
                System.Reflection.FieldInfo fi = o.GetType().GetField(f.Key.Substring(assetName.Length + 1));
                if (fi != null && fi.FieldType == typeof(string))
                    fi.SetValue(o, f.Value);
                else if (fi != null && fi.FieldType == typeof(List<string>))
                    fi.SetValue(o, new List<string>(f.Value.Split(',')));
            }
        }

        /// A box mesh of the size: centred on x and z, from 0 to size.y.
        internal static Mesh Box(Vector3 size)
        {
            float x = size.x / 2f, z = size.z / 2f, h = size.y;
            Vector3[] c =
            {
                new Vector3(-x, 0, -z), new Vector3(x, 0, -z), new Vector3(x, h, -z), new Vector3(-x, h, -z),
                new Vector3(-x, 0, z), new Vector3(x, 0, z), new Vector3(x, h, z), new Vector3(-x, h, z)
            };
            int[][] faces = { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 4, 7, 3 }, new[] { 1, 2, 6, 5 }, new[] { 3, 7, 6, 2 }, new[] { 0, 1, 5, 4 } };
            List<Vector3> verts = new List<Vector3>();
            List<int> tris = new List<int>();
            foreach (int[] f in faces)
            {
                int b = verts.Count;
                foreach (int i in f)
                    verts.Add(c[i]);
                tris.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
            }
            Mesh m = new Mesh();
            m.vertices = verts.ToArray();
            m.triangles = tris.ToArray();
            m.RecalculateNormals();
            m.RecalculateBounds();
            return m;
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
