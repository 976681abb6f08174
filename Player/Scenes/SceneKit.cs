// What a scene file gives Unity when it loads: the objects of the scene with their components and the
// values of their inspector fields, all in place before the first Awake. A builder makes its root
// objects inactive, fills them, and activates them at the end (Activate), so Awake sees the fields set.
// Add<T> also does what Unity's serializer does for a new script: a public (or [SerializeField]) field
// of type string, array, List<T> or [Serializable] class is never null ("", empty, a new instance).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player.Scenes
{
    public static class SceneKit
    {
        /// A root object of the scene, inactive until Activate.
        public static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// A child on its parent's layer (so a tree made from a UI root is on the root's layer).
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
            return go;
        }

        /// A child that starts inactive (a window or screen the scripts show later).
        public static GameObject Hidden(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.SetActive(false);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            Serialized(c);
            return c;
        }

        /// The root objects come alive together, as a loaded scene does: all are active before the first
        /// Awake; then Awake and OnEnable run root by root in the given order.
        public static void Activate(params GameObject[] roots)
        {
            PlayerLoop.ActivateTogether(roots);
        }

        public static int LayerOf(HomeTypeCore.LayerName name)
        {
            return LayerMask.NameToLayer(name.ToString());
        }

        public static int Mask(params HomeTypeCore.LayerName[] names)
        {
            int mask = 0;
            foreach (HomeTypeCore.LayerName n in names) mask |= 1 << LayerOf(n);
            return mask;
        }

        // ---- NGUI ----

        /// A UIRoot with its UI camera child "Camera" (orthographic, drawing `cullingMask`).
        public static GameObject UIRootObject(string name, int layer, int cullingMask, out UICamera uiCamera)
        {
            GameObject root = Root(name);
            root.layer = layer;
            Add<UIRoot>(root);
            Add<UIPanel>(root);
            GameObject camGo = Child(root, "Camera");
            Camera cam = Add<Camera>(camGo);
            cam.orthographic = true;
            cam.orthographicSize = 1f;
            cam.nearClipPlane = -10f;
            cam.farClipPlane = 10f;
            cam.clearFlags = CameraClearFlags.Depth;
            cam.cullingMask = cullingMask;
            cam.depth = 1f;
            uiCamera = Add<UICamera>(camGo);
            uiCamera.eventReceiverMask = cullingMask;
            return root;
        }

        public static UISprite Sprite(GameObject parent, string name, int width, int height)
        {
            UISprite s = Add<UISprite>(Child(parent, name));
            s.SetDimensions(width, height);
            return s;
        }

        public static UILabel Label(GameObject parent, string name, string text)
        {
            UILabel l = Add<UILabel>(Child(parent, name));
            l.text = text;
            return l;
        }

        public static UIInput InputField(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            Add<BoxCollider>(go);
            UIInput input = Add<UIInput>(go);
            input.label = Label(go, "Label", "");
            return input;
        }

        public static UIToggle Toggle(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            Add<BoxCollider>(go);
            return Add<UIToggle>(go);
        }

        /// A toggle whose change calls `method` on `target` with the toggle's object.
        public static UIToggle Toggle(GameObject parent, string name, MonoBehaviour target, string method)
        {
            UIToggle t = Toggle(parent, name);
            EventDelegate.Add(t.onChange, new EventDelegate(target, method));
            t.onChange[0].parameters = new EventDelegate.Parameter[] { new EventDelegate.Parameter { obj = t.gameObject } };
            return t;
        }

        /// A button whose click calls `method` on `target` (NGUI's On Click list), passing the current
        /// value of each input or toggle given, and any other value as it is.
        public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, params object[] values)
        {
            GameObject go = Child(parent, name);
            Add<BoxCollider>(go);
            Add<UISprite>(go);
            UIButton b = Add<UIButton>(go);
            if (target == null) return b;
            EventDelegate d = new EventDelegate(target, method);
            if (values.Length > 0)
                d.parameters = Array.ConvertAll(values, v => v is UnityEngine.Object ? Field((UnityEngine.Object)v, "value") : new EventDelegate.Parameter { value = v });
            EventDelegate.Add(b.onClick, d);
            return b;
        }

        /// The item grid "List" and the page codes "Pages" of a paged list window.
        public static void PagedList(GameObject window, out GameObject list, out GameObject pages)
        {
            list = Child(window, "List");
            Add<UIGrid>(list);
            pages = Child(window, "Pages");
            Add<UITable>(pages);
        }

        /// A popup list whose change calls `method` on `target`.
        public static UIPopupList Popup(GameObject parent, string name, MonoBehaviour target, string method)
        {
            UIPopupList p = Add<UIPopupList>(Child(parent, name));
            EventDelegate.Add(p.onChange, new EventDelegate(target, method));
            return p;
        }

        /// An argument of a method an EventDelegate calls: a field or property of obj, read at the call.
        public static EventDelegate.Parameter Field(UnityEngine.Object obj, string field)
        {
            return new EventDelegate.Parameter { obj = obj, field = field };
        }

        /// A prefab (loaded from Resources or named by an inspector field): a tree made with Root and
        /// Child becomes an asset registered under its name, active as a saved prefab is.
        public static GameObject Prefab(GameObject go)
        {
            Resources.Register(go.name, go);
            go.SetActive(true);
            return go;
        }

        /// The loading bar (NGUILoadingController): panel and pointer sprites, message label, and the
        /// turning "rotaAnim" sprite of its NGUIGIFcs base.
        public static NGUILoadingController Loading(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            Add<UITexture>(go);
            NGUILoadingController lc = Add<NGUILoadingController>(go);
            lc.type = NGUIGIFcs.AnimPlayType.SimpleRotate;
            lc.panel = Sprite(go, "Panel", 300, 30);
            lc.pointer = Sprite(go, "Pointer", 12, 20);
            lc.message = Label(go, "Message", "");
            Sprite(go, "rotaAnim", 32, 32);
            return lc;
        }

        // ---- the serializer's defaults ----

        public static void Serialized(object component)
        {
            if (component is MonoBehaviour) Fill(component, 0);
        }

        static void Fill(object o, int depth)
        {
            if (o == null || depth > 7) return;
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                    object v = DefaultOf(f.FieldType, depth);
                    if (v != null) f.SetValue(o, v);
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object DefaultOf(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
            if (type.IsArray && type.GetArrayRank() == 1 && Serializable(type.GetElementType())) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]))
                return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object v = Activator.CreateInstance(type);
                Fill(v, depth + 1);
                return v;
            }
            return null;
        }

        static bool Serializable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
