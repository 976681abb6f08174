// Part of the stand-in for the Unity engine: Resources. Load returns what the host registered under
// the path (Register); a GameObject registered becomes an asset (a prefab): out of the scene, sent no
// messages, kept across LoadLevel and PlayerLoop.Reset; Instantiate makes scene copies of it. A path
// nothing is registered under gives a blank placeholder GameObject named after the path's last part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> placeholders = new Dictionary<string, GameObject>();

        public static void Register(string path, Object asset)
        {
            assets[Clean(path)] = asset;
            GameObject go = asset as GameObject;
            if ((object)go != null && !go.isAsset) MakeAsset(go);
        }

        static string Clean(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        static void MakeAsset(GameObject go)
        {
            Transform root = go.transform.root;
            if ((object)root != go.transform) go.transform.SetParent(null, true);
            PlayerLoop.SetAsset(go, true);
            PlayerLoop.Refresh(go);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = Clean(path);
            Object o;
            if (assets.TryGetValue(key, out o) && o != null) return systemTypeInstance.IsInstanceOfType(o) ? o : null;
            if (!systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return null;
            GameObject go;
            if (!placeholders.TryGetValue(key, out go) || go == null)
            {
                go = new GameObject(key.Substring(key.LastIndexOf('/') + 1));
                MakeAsset(go);
                placeholders[key] = go;
            }
            return go;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string key = Clean(path);
            List<Object> list = new List<Object>();
            foreach (KeyValuePair<string, Object> pair in assets)
            {
                bool inside = key.Length == 0 || pair.Key == key || pair.Key.StartsWith(key + "/");
                if (inside && pair.Value != null && systemTypeInstance.IsInstanceOfType(pair.Value)) list.Add(pair.Value);
            }
            return list.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] r = new T[all.Length];
            for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.done = true;
            return op;
        }
    }
}
