// Part of the stand-in for the Unity engine: the loop's object registry, activation (Awake, OnEnable,
// OnDisable) and destruction (OnDestroy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        internal static void AddObject(GameObject go)
        {
            objects.Add(go);
        }

        internal static void AddComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null) AddBehaviour(mb);
        }

        // Unity's Script Execution Order (a project setting): the scripts of a type given an order run
        // Start and the frame messages before (below 0) or after (above 0) the others; the rest keep the
        // order they were made in.
        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        public static void SetExecutionOrder(Type script, int order)
        {
            executionOrder[script] = order;
        }

        static int OrderOf(MonoBehaviour mb)
        {
            int order;
            return executionOrder.TryGetValue(mb.GetType(), out order) ? order : 0;
        }

        static void AddBehaviour(MonoBehaviour mb)
        {
            int order = OrderOf(mb);
            int i = behaviours.Count;
            while (i > 0 && OrderOf(behaviours[i - 1]) > order) i--;
            behaviours.Insert(i, mb);
        }

        internal static void AddScriptable(ScriptableObject so)
        {
            scriptables.Add(so);
        }

        // The scene's objects (not the Resources assets), in the order they were made.
        internal static GameObject[] SceneObjects()
        {
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && !go.isAsset) list.Add(go);
            }
            return list.ToArray();
        }

        static void Compact()
        {
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.cancelled);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
            foreach (ScriptableObject so in scriptables.ToArray())
            {
                if (!so.destroyed && type.IsInstanceOfType(so)) yield return so;
            }
        }

        internal static Type FindType(string name)
        {
            Type t;
            if (typesByName.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type c in types)
                {
                    if (c != null && (c.Name == name || c.FullName == name) && typeof(Object).IsAssignableFrom(c))
                    {
                        t = c;
                        break;
                    }
                }
                if (t != null) break;
            }
            typesByName[name] = t;
            return t;
        }

        // Brings every component of go and its children up to date with whether the object is live:
        // Awake the first time, OnEnable/OnDisable as the state changes.
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || (object)c.m_gameObject != go) continue;
                RefreshComponent(c, go.IsLive);
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void RefreshComponent(Component c, bool live)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (live && !c.awoken)
            {
                c.awoken = true;
                if ((object)mb != null && Messages.Has(mb, "Awake")) Messages.Call(mb, "Awake", null);
                if (c.destroyed) return;
                live = c.m_gameObject.IsLive;
            }
            Behaviour b = c as Behaviour;
            if ((object)b != null)
            {
                bool on = live && b.enabledSelf;
                if (on && !b.isOn)
                {
                    b.isOn = true;
                    if ((object)mb != null && Messages.Has(mb, "OnEnable")) Messages.Call(mb, "OnEnable", null);
                }
                else if (!on && b.isOn)
                {
                    b.isOn = false;
                    if ((object)mb != null && Messages.Has(mb, "OnDisable")) Messages.Call(mb, "OnDisable", null);
                }
            }
            if (!live && (object)mb != null && !c.m_gameObject.IsLive) StopCoroutines(mb, null, null, null);
        }

        // After a change of parent: a tree put under a Resources asset becomes part of it, and back.
        internal static void Reparented(GameObject go)
        {
            Transform p = go.transform.parentInternal;
            bool asset = (object)p != null && p.gameObject.isAsset;
            if (asset != go.isAsset) SetAsset(go, asset);
            Refresh(go);
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            if (!asset && !objects.Contains(go))
            {
                objects.Add(go);
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && !behaviours.Contains(mb)) AddBehaviour(mb);
                }
            }
            foreach (Transform child in go.transform.children) SetAsset(child.gameObject, asset);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            if (pendingDestroys.Count == 0) return;
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                if (pendingDestroys[i].Value <= Time.time)
                {
                    due.Add(pendingDestroys[i]);
                    pendingDestroys.RemoveAt(i--);
                }
            }
            foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if ((object)go != null) DestroyTree(go);
            else if ((object)c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.", c);
                    return;
                }
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
                scriptables.Remove(obj as ScriptableObject);
                obj.OnDestroyInternal();
            }
        }

        static void DestroyTree(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            if (tree.Count == 0) return;
            foreach (GameObject g in tree) g.dying = true;
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if ((object)b != null && b.isOn)
                    {
                        b.isOn = false;
                        if (b is MonoBehaviour && Messages.Has(b, "OnDisable")) Messages.Call(b, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour && c.awoken && Messages.Has(c, "OnDestroy")) Messages.Call(c, "OnDestroy", null);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        StopCoroutines(mb, null, null, null);
                        CancelInvoke(mb, null);
                    }
                    c.OnDestroyInternal();
                }
                g.destroyed = true;
                g.OnDestroyInternal();
            }
            Transform p = go.transform.parentInternal;
            if ((object)p != null) p.children.Remove(go.transform);
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            if (go.destroyed || go.dying) return;
            tree.Add(go);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, tree);
        }

        /// <summary>
        /// The component is removed even when another component on the object requires it through
        /// RequireComponent; Unity refuses such a removal and logs an error.
        /// </summary>
        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)b != null && b.isOn)
            {
                b.isOn = false;
                if ((object)mb != null && Messages.Has(mb, "OnDisable")) Messages.Call(mb, "OnDisable", null);
            }
            if (c.destroyed) return;
            if ((object)mb != null && c.awoken && Messages.Has(mb, "OnDestroy")) Messages.Call(mb, "OnDestroy", null);
            c.destroyed = true;
            c.m_gameObject.components.Remove(c);
            if ((object)mb != null)
            {
                StopCoroutines(mb, null, null, null);
                CancelInvoke(mb, null);
            }
            c.OnDestroyInternal();
        }
    }
}
