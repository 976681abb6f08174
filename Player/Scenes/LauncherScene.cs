// The first scene of the build (index 0, no name is ever loaded by the scripts): NGUISeparationCustomer
// sets the build variant, NGUISetFullScreen sizes the player window and loads "<isTouch>Update" (or shows
// its "too small" sprite), and TouchManagerScript with TouchScript's manager and input sources is kept for
// the whole run.
using TouchScript;
using TouchScript.InputSources;
using UnityEngine;

namespace Player.Scenes
{
    public static class LauncherScene
    {
        public const string Name = "Launcher";

        /// appType is NGUISeparationCustomer.AppType: "" for the desktop build the Player runs, "T" or "W"
        /// for the touch builds.
        public static void Build(string appType)
        {
            GameObject root = SceneKit.UIRootObject("UI Root", SceneKit.LayerOf(HomeTypeCore.LayerName.UI), 1 << SceneKit.LayerOf(HomeTypeCore.LayerName.UI), out UICamera uiCamera);

            // TouchScript: the manager, a mouse input child (TouchManagerScript.Awake reads it) and the
            // Windows 7/8 touch sources that NGUISeparationCustomer switches on in touch builds.
            GameObject touch = SceneKit.Root("TouchScript");
            SceneKit.Add<TouchManager>(touch);
            SceneKit.Add<TouchManagerScript>(touch);
            GameObject mouse = SceneKit.Child(touch, "MouseInput");
            SceneKit.Add<MouseInput>(mouse);
            Win7TouchInput win7 = SceneKit.Add<Win7TouchInput>(SceneKit.Child(touch, "Win7TouchInput"));
            Win8TouchInput win8 = SceneKit.Add<Win8TouchInput>(SceneKit.Child(touch, "Win8TouchInput"));
            win7.enabled = false;
            win8.enabled = false;

            NGUISeparationCustomer customer = SceneKit.Add<NGUISeparationCustomer>(root);
            customer.AppType = appType ?? "";
            customer.win7 = win7;
            customer.win8 = win8;

            NGUISetFullScreen full = SceneKit.Add<NGUISetFullScreen>(root);
            // Shown when the screen is below 1024x768; its button closes the program.
            UISprite small = SceneKit.Sprite(root, "TooSmall", 400, 200);
            SceneKit.Button(small.gameObject, "Close", full, "Close");
            small.gameObject.SetActive(false);
            full.sprite = small;

            SceneKit.Activate(touch, root);
        }
    }
}
