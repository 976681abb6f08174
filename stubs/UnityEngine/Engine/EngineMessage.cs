// Part of the stand-in for the Unity engine: sends the engine's own messages (OnPostRender, OnMouseDown,
// OnRenderImage, ...) to the enabled scripts of an object, by reflection, private methods included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineMessage
    {
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        /// The instance method `name` declared on the type or a base type, taking no argument or one.
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + argCount;
            MethodInfo found;
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out found))
                    return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (s_Methods)
            {
                s_Methods[key] = found;
            }
            return found;
        }

        /// Calls `name` on every enabled script of the active object (no argument or one go through
        /// Messages.SendToEnabled; two, as OnRenderImage takes, are matched by count here).
        /// Returns true when at least one script had the method.
        internal static bool Send(GameObject go, string name, params object[] args)
        {
            if ((object)go == null || go.destroyed)
                return false;
            if (args == null || args.Length == 0)
                return Messages.SendToEnabled(go, name, null);
            if (args.Length == 1)
                return Messages.SendToEnabled(go, name, args[0]);
            if (!go.IsLive)
                return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ((object)b == null || b.destroyed || !b.isOn)
                    continue;
                MethodInfo m = Find(b.GetType(), name, args.Length);
                if (m == null)
                    continue;
                any = true;
                try
                {
                    m.Invoke(b, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, b);
                }
            }
            return any;
        }
    }
}
