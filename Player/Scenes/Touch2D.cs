// Part of scene "<isTouch>HomeDesign" in the touch builds ("T", "W"): the full-screen touch layer
// "FullLayer" (D2ScreenController with its pan, pinch, press, release and long-press gestures), the
// touch toolbar (D2TouchManager: line and rectangle drawing, grid and ruler toggles, the open window's
// tabs), the radial menu of a plan element (TouchPopManager: door, window, balcony, delete, hint,
// direction, balcony off, in TouchElementController's order) and the 2D/3D switch (D2D3Switcher: "D2"
// and "D3", each flicked or tapped), under "UI_Design_Root"; and "CameraBackground", the last layer
// TouchManagerScript registers for this scene. The touch builds' prefabs ("T_" or "W_" and the desktop
// name) are the desktop ones under those names, but for the render list's row (TouchComm).
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Layers;
using UnityEngine;

namespace Player.Scenes
{
    public static class Touch2D
    {
        public static bool On
        {
            get { return Database.isTouch == "T" || Database.isTouch == "W"; }
        }

        /// Registers the prefabs the touch builds load by their prefixed names: the desktop prefab of each,
        /// but for the render list's row.
        public static void RegisterPrefabs()
        {
            foreach (string prefix in new[] { "T_", "W_" })
            {
                TouchComm.RegisterPrefabs(prefix);
                foreach (string name in new[] { "UI_Product", "UI_PageCode", "UI_PageCodeSelect", "UI_RenderStatic",
                    "UI_RenderCameraIcon", "UI_RenderCameraSamllIcon", "UI_BuyList" })
                {
                    Resources.Register(prefix + name, Resources.Load(name));
                }
            }
        }

        /// Adds the touch parts under the editor's UI (before it is activated) and returns the roots to
        /// activate after the scene's own: none in the desktop build.
        public static GameObject[] Build(GameObject ui)
        {
            if (!On) return new GameObject[0];
            GameObject bar = SceneKit.Child(ui, "TouchToolbar");
            D2TouchManager tm = SceneKit.Add<D2TouchManager>(bar);
            tm.drawLineToggle = Toggle(bar, "DrawLine", tm, "DrawLineStateChanged");
            tm.drawRectToggle = Toggle(bar, "DrawRect", tm, "DrawRectStateChanged");
            tm.gridToggle = Toggle(bar, "Gridline", tm, "OnGridlineChanged");
            tm.ruleToggle = Toggle(bar, "Rule", tm, "OnRuleChanged");
            GameObject open = SceneKit.Child(bar, "Open");
            foreach (string tab in new[] { "Exist", "Myself" })
            {
                UIButton b = SceneKit.Button(open, tab, null, null);
                EventDelegate d = new EventDelegate(tm, "TouchOnOpenChange");
                d.parameters = new[] { new EventDelegate.Parameter { obj = b.gameObject } };
                EventDelegate.Add(b.onClick, d);
            }

            TouchPopManager pm = SceneKit.Add<TouchPopManager>(SceneKit.Child(ui, "TouchPop"));
            pm.camera = ui.transform.FindChild("Camera").camera;
            pm.targets = Pop(pm, new[] { "Door", "Window", "Balcony", "Delete", "Hint", "Direction", "BalconyOff" },
                new[] { "OnClickDoor", "OnClickWindow", "OnClickBalcony", "OnClickDelete", "OnHint", "OnDirection", "OnClickBalcony" });

            D2D3Switcher sw = SceneKit.Add<D2D3Switcher>(SceneKit.Child(ui, "D2D3"));
            sw.d2 = Switch(sw.gameObject, "D2");
            sw.d3 = Switch(sw.gameObject, "D3");

            GameObject full = SceneKit.Root("FullLayer");
            SceneKit.Add<FullscreenLayer>(full);
            SceneKit.Add<SimplePanGesture>(full);
            SceneKit.Add<SimpleScaleGesture>(full);
            SceneKit.Add<PressGesture>(full);
            SceneKit.Add<ReleaseGesture>(full);
            SceneKit.Add<LongPressGesture>(full);
            SceneKit.Add<D2ScreenController>(full);
            GameObject background = SceneKit.Root("CameraBackground");
            Camera bg = SceneKit.Add<Camera>(background);
            bg.cullingMask = 0;
            bg.depth = -1f;
            return new[] { full, background };
        }

        /// A toggle whose change calls `method` on `target` with its value.
        public static UIToggle Toggle(GameObject parent, string name, MonoBehaviour target, string method)
        {
            UIToggle t = SceneKit.Toggle(parent, name);
            EventDelegate d = new EventDelegate(target, method);
            d.parameters = new[] { SceneKit.Field(t, "value") };
            EventDelegate.Add(t.onChange, d);
            return t;
        }

        static GameObject[] Pop(TouchPopManager pm, string[] names, string[] handlers)
        {
            pm.pop = SceneKit.Child(pm.gameObject, "Pop");
            pm.circle = SceneKit.Child(pm.pop, "Circle");
            return Items(pm.pop, pm, names, handlers);
        }

        /// The items of a radial menu under its pop: one hidden button per item, calling its handler.
        public static GameObject[] Items(GameObject pop, MonoBehaviour target, string[] names, string[] handlers)
        {
            GameObject[] items = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                items[i] = SceneKit.Button(pop, names[i], target, handlers[i]).gameObject;
                items[i].SetActive(false);
            }
            return items;
        }

        /// A side of the 2D/3D switch: flicked or tapped.
        public static GameObject Switch(GameObject parent, string name)
        {
            GameObject go = SceneKit.Child(parent, name);
            SceneKit.Add<FlickGesture>(go);
            SceneKit.Add<TapGesture>(go);
            return go;
        }
    }
}
