// Part of the stand-in for the Unity engine: the copy made by Object.Instantiate.
// A GameObject tree is copied with its components. A script's serialized fields (public or
// [SerializeField], and the fields behind public auto-properties, where stand-ins of plug-ins keep
// their state) are copied as Unity's serializer would: arrays, lists and [Serializable] classes deep.
// The engine's own components get all their fields copied. References to objects and components of
// the source tree point to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Instantiator
    {
        class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Copy(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            Component srcComponent = original as Component;
            if ((object)srcComponent != null) src = srcComponent.m_gameObject;
            if ((object)src == null)
            {
                Object o = original.CloneObject();
                o.name = original.name + "(Clone)";
                return o;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
            List<GameObject> copies = new List<GameObject>();
            GameObject copy = CopyTree(src, null, map, copies);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if ((object)from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = src.name + "(Clone)";
            Transform t = src.transform;
            copy.transform.SetLocal(placed ? position : t.position, placed ? rotation : t.rotation, t.localScale);
            foreach (GameObject g in copies) g.suspended = false;
            PlayerLoop.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<GameObject> copies)
        {
            GameObject g = new GameObject(src.name);
            g.suspended = true;
            copies.Add(g);
            g.m_activeSelf = src.m_activeSelf;
            g.m_layer = src.m_layer;
            g.m_tag = src.m_tag;
            g.hideFlags = src.hideFlags;
            map[src] = g;
            map[src.transform] = g.transform;
            Transform st = src.transform;
            g.transform.SetLocal(st.localPosition, st.localRotation, st.localScale);
            if ((object)parent != null)
            {
                g.transform.parentInternal = parent.transform;
                parent.transform.children.Add(g.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component d = Component.Create(c.GetType(), g);
                g.components.Add(d);
                PlayerLoop.AddComponent(d);
                map[c] = d;
                Behaviour b = c as Behaviour;
                if ((object)b != null) ((Behaviour)d).enabledSelf = b.enabledSelf;
            }
            foreach (Transform child in src.transform.children)
            {
                if (!child.destroyed) CopyTree(child.gameObject, g, map, copies);
            }
            return g;
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); !IsCoreType(t); t = t.BaseType)
            {
                bool all = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || (!all && !IsSerialized(f))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0, all));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !IsPublicAutoProperty(f)) return false;
            return IsSerializable(f.FieldType);
        }

        // The hidden field of a public auto-property (as stand-ins of plug-ins keep their state in them).
        static bool IsPublicAutoProperty(FieldInfo f)
        {
            if (!f.Name.StartsWith("<") || !f.Name.EndsWith(">k__BackingField")) return false;
            PropertyInfo p = f.DeclaringType.GetProperty(f.Name.Substring(1, f.Name.Length - 17), BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            return p != null && p.GetGetMethod() != null;
        }

        static bool IsSerializable(Type t)
        {
            // Unity's serializer skips custom structs that lack [Serializable], but here every
            // value type counts, and CopyValue passes structs through whole, private fields
            // included.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            // Unity's serializer skips nested containers, but here List<List<T>> and List<int[]>
            // count as serializable, because the element type is checked on its own.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Assembly == engine) return true;
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool all)
        {
            // A null [Serializable] class field stays null here, whereas Unity's serializer gives
            // the copy a fresh instance.
            if (v == null) return null;
            // The runtime type is copied, so a subclass instance in a base-typed field keeps its
            // subclass, unlike Unity's serializer, which stores it by the field's declared type.
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            Object o = v as Object;
            if ((object)o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            if (depth > 7) return v;
            Array a = v as Array;
            if (a != null)
            {
                if (a.Rank != 1) return v;
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1, all), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, depth + 1, all));
                return list;
            }
            IDictionary dict = v as IDictionary;
            if (dict != null)
            {
                if (!all || t.GetConstructor(Type.EmptyTypes) == null) return v;
                IDictionary d = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) d[e.Key] = CopyValue(e.Value, map, depth + 1, all);
                return d;
            }
            bool engineClass = t.Assembly == engine;
            if (!engineClass && !IsSerializable(t)) return v;
            if (typeof(Delegate).IsAssignableFrom(t)) return v;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
            {
                bool every = engineClass || b.Assembly == engine;
                foreach (FieldInfo f in b.GetFields(Fields))
                {
                    if (f.IsLiteral || (!every && !IsSerialized(f))) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1, every));
                }
            }
            return copy;
        }
    }
}
