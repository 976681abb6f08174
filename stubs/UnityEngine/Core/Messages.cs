// Part of the stand-in for the Unity engine: finds and calls script messages by name through
// reflection (public or private, inherited), cached per type; exceptions are logged, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static readonly MethodInfo[] none = new MethodInfo[0];

        internal static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                cache[type] = byName;
            }
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            HashSet<MethodInfo> overridden = new HashSet<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition || mi.GetParameters().Length > 1) continue;
                    if (!overridden.Add(mi.GetBaseDefinition())) continue;
                    list.Add(mi);
                }
            }
            found = list.Count == 0 ? none : list.ToArray();
            byName[name] = found;
            return found;
        }

        // The method a message with this value goes to: one taking the value, else one taking nothing,
        // else (a null value) one taking a parameter, which gets its default.
        internal static MethodInfo Pick(Type type, string name, object value)
        {
            MethodInfo[] ms = Methods(type, name);
            if (ms.Length == 0) return null;
            if (value != null)
            {
                foreach (MethodInfo mi in ms)
                {
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return mi;
                }
            }
            foreach (MethodInfo mi in ms)
            {
                if (mi.GetParameters().Length == 0) return mi;
            }
            return value == null ? ms[0] : null;
        }

        internal static object[] Args(MethodInfo mi, object value)
        {
            ParameterInfo[] ps = mi.GetParameters();
            if (ps.Length == 0) return null;
            Type pt = ps[0].ParameterType;
            if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
            return new object[] { value };
        }

        // Calls the message on one script; false when the script has no such method.
        internal static bool Call(Object target, string name, object value)
        {
            MethodInfo mi = Pick(target.GetType(), name, value);
            if (mi == null)
            {
                if (Methods(target.GetType(), name).Length == 0) return false;
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": no overload takes a " + value.GetType().Name, target);
                return true;
            }
            try
            {
                object r = mi.Invoke(target, Args(mi, value));
                IEnumerator e = r as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                if (e != null && mb != null && typeof(IEnumerator).IsAssignableFrom(mi.ReturnType)) PlayerLoop.StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return true;
        }

        internal static bool Has(Object target, string name)
        {
            return Methods(target.GetType(), name).Length > 0;
        }

        // SendMessage: every script on an active object, disabled ones included.
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            if (!go.IsLive) return false;
            bool got = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                got |= Call(mb, name, value);
            }
            return got;
        }

        // A message to the enabled scripts of an active object only (OnPostRender, OnMouseDown...).
        internal static bool SendToEnabled(GameObject go, string name, object value)
        {
            if (!go.IsLive) return false;
            bool got = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !mb.isOn) continue;
                got |= Call(mb, name, value);
            }
            return got;
        }

        internal static void CheckReceiver(bool got, string name, SendMessageOptions options)
        {
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
