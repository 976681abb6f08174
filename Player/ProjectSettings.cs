// The project settings the Unity player reads from its build: product name, the layer table, the tags
// and the input axes. Apply() puts them into the engine stand-in; the Player calls it at the start and a
// test may call it before it builds a scene.
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

namespace Player
{
    public static class ProjectSettings
    {
        /// Layers that a raycast, culling or event mask names: they need a mask bit of their own, so
        /// they sit below 32 (beside Unity's built-in Default 0, TransparentFX 1, Ignore Raycast 2,
        /// Water 4 and UI 5).
        public static readonly LayerName[] MaskLayers =
        {
            // 3D view cameras and picking (CameraViewController, NGUIObjectTransform, Utility_HitCheck)
            LayerName.Default2, LayerName.Goods, LayerName.ModelCollider, LayerName.ObjectEdit,
            LayerName.Wallpaper, LayerName.Floor, LayerName.Ceiling, LayerName.Mirror, LayerName.Range,
            LayerName.MavicCore, LayerName.CeilingCore, LayerName.AnimableBundle, LayerName.HouseWall,
            LayerName.Room, LayerName.UserBase,
            // the plan (PL_PolygonDraw; the rooms PL_ModelDraw builds are on Floor and Ceiling)
            LayerName.Polygon,
            // NGUI cameras and event masks (NGUICommUIController, NGUIRightMenuController)
            LayerName.Layer_15, LayerName.Layer_16, LayerName.Layer_17, LayerName.Layer_18,
            LayerName.UI_Mid, LayerName.UI_Max, LayerName.RightPopUp
        };

        /// The layer table: built-in layers, MaskLayers in the free numbers below 32, and
        /// every other LayerName at 64, 96, ...: the stand-in puts layer n on mask bit n & 31, so these share
        /// the bit of Default and are seen by masks as ordinary objects, never as a UI or picking layer.
        public static List<string> LayerTable()
        {
            List<string> names = new List<string>();
            for (int i = 0; i < 32; i++) names.Add(null);
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = LayerName.UI.ToString();
            int free = 3;
            foreach (LayerName l in MaskLayers)
            {
                // aliases (LayerName) share one layer
                if (names.Contains(l.ToString())) continue;
                while (names[free] != null) free++;
                names[free] = l.ToString();
            }
            int high = 64;
            foreach (LayerName l in System.Enum.GetValues(typeof(LayerName)))
            {
                string n = l.ToString();
                // Ignore_Raycast is the built-in "Ignore Raycast" (LayerMask.NameToLayer maps it)
                if (names.Contains(n) || l == LayerName.Ignore_Raycast) continue;
                while (names.Count < high) names.Add(null);
                names.Add(n);
                high += 32;
            }
            return names;
        }

        /// Loaded models get `tag = objLayer` (LoadObjectController), so every LayerName is a tag too.
        public static IEnumerable<string> Tags()
        {
            foreach (LayerName l in System.Enum.GetValues(typeof(LayerName))) yield return l.ToString();
        }

        public static void Apply()
        {
            Application.productName = Database.appName;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.runInBackground = true;
            LayerMask.SetLayerNames(LayerTable());
            foreach (string t in Tags()) PlayerLoop.DefineTag(t);
            // The Input Manager: Unity's standard axes and the project's own (CameraViewController).
            Input.DefineAxis("Horizontal", KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D);
            Input.DefineAxis("Vertical", KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W);
            Input.DefineAxis("Jump", KeyCode.None, KeyCode.Space, KeyCode.None, KeyCode.None);
            Input.DefineAxis("QE", KeyCode.Q, KeyCode.E, KeyCode.None, KeyCode.None);
            Input.DefineAxis("ZC", KeyCode.Z, KeyCode.C, KeyCode.None, KeyCode.None);
            Input.DefineAxis("AD", KeyCode.A, KeyCode.D, KeyCode.None, KeyCode.None);
            Input.DefineAxis("WS", KeyCode.S, KeyCode.W, KeyCode.None, KeyCode.None);
            // "Mouse X", "Mouse Y" and "Mouse ScrollWheel" are the stand-in's mouse axes (set by the window).
            // Script Execution Order: the render-camera icons' controller finds the view's controller in
            // its Start, before CameraViewController.Start builds the icons (the touch builds show them).
            PlayerLoop.SetExecutionOrder(typeof(NGUIRenderCameraController), -100);
        }
    }
}
