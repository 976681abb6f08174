// Part of the stand-in for the Unity engine: GameObject, a named node of the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        Transform m_transform;
        internal bool m_activeSelf = true;
        internal int m_layer;
        internal string m_tag = "Untagged";
        internal bool isAsset;
        internal bool suspended;
        internal bool dontDestroyOnLoad;
        internal bool dying;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = (Transform)Component.Create(typeof(Transform), this);
            components.Add(m_transform);
            PlayerLoop.AddObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        internal bool IsLive
        {
            get { return !destroyed && !isAsset && !suspended && activeInHierarchy; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.parentInternal)
                {
                    if (!t.gameObject.m_activeSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || destroyed) return;
            m_activeSelf = value;
            PlayerLoop.Refresh(this);
        }

        public int layer
        {
            get { return m_layer; }
            set
            {
                // Unity rejects any layer outside 0 to 31, but this stub rejects only negative
                // values, so 32 and above are stored.
                if (value < 0)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                m_layer = value;
            }
        }

        public string tag
        {
            get { return m_tag; }
            set
            {
                PlayerLoop.CheckTag(value);
                m_tag = value;
            }
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in PlayerLoop.objects)
            {
                if (go.destroyed || go.isAsset || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentInternal;
                    ok = (object)t != null && t.name == parts[i];
                }
                if (ok && rooted && (object)t.parentInternal != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (t != null && t != componentType && GetComponent(t) == null) AddComponent(t);
                }
            }
            Component c = Component.Create(componentType, this);
            components.Add(c);
            PlayerLoop.AddComponent(c);
            if (IsLive) PlayerLoop.RefreshComponent(c, true);
            return c;
        }

        public Component AddComponent(string className)
        {
            Type t = PlayerLoop.FindType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: script '" + className + "' not found");
                return null;
            }
            return AddComponent(t);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                Type t = c.GetType();
                if ((t.Name == type || t.FullName == type) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return Cast<T>(GetComponents(typeof(T)));
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            Collect(type, list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in m_transform.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, list, true, includeInactive);
            return list.ToArray();
        }

        void Collect(Type type, List<Component> list, bool deep, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            }
            if (!deep) return;
            foreach (Transform child in m_transform.children) child.gameObject.Collect(type, list, true, includeInactive);
        }

        static T[] Cast<T>(Component[] cs) where T : Component
        {
            T[] r = new T[cs.Length];
            for (int i = 0; i < cs.Length; i++) r[i] = (T)cs[i];
            return r;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = Messages.SendToObject(this, methodName, value);
            Messages.CheckReceiver(got, methodName, options);
        }
    }
}
