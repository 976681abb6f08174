// Scene "<isTouch>Update": ClientInit (with the JSonManager it sends through) on the UIRoot, whose
// children are the screens ClientInit switches between by the names of its states (Empty, Update,
// Login, Connecting, Register, Upgrader, UpgraderIsRuning, Timeout) and the parts that always stay
// (Close, UI_Loading, Logo); the UI camera child is not a screen. The upgrade progress bar and its
// background sit on the UpgraderIsRuning screen.
using UnityEngine;

namespace Player.Scenes
{
    public static class UpdateScene
    {
        public const string Name = "Update";

        public static readonly string[] Screens =
        {
            "Empty", "Update", "Login", "Connecting", "Register", "Upgrader", "UpgraderIsRuning", "Timeout"
        };

        public static void Build()
        {
            int ui = SceneKit.LayerOf(HomeTypeCore.LayerName.UI);
            GameObject root = SceneKit.UIRootObject("UI Root", ui, 1 << ui, out UICamera uiCamera);
            SceneKit.Add<JSonManager>(root);
            ClientInit init = SceneKit.Add<ClientInit>(root);

            foreach (string screen in Screens) SceneKit.Hidden(root, screen);
            Transform t = root.transform;

            // Backgrounds and the exit button that the build variant may re-skin (NGUISeparationCustomer).
            init.loginBg = SceneKit.Sprite(t.Find("Login").gameObject, "Background", 800, 500).gameObject;
            init.registerBg = SceneKit.Sprite(t.Find("Register").gameObject, "Background", 800, 500).gameObject;
            init.timeoutBg = SceneKit.Sprite(t.Find("Timeout").gameObject, "Background", 800, 500).gameObject;

            GameObject close = SceneKit.Child(root, "Close");
            init.exitButtonBg = SceneKit.Button(close, "Button", init, "QuitApplication").gameObject;
            init.loading = SceneKit.Loading(root, "UI_Loading");
            SceneKit.Sprite(root, "Logo", 200, 60);

            GameObject running = t.Find("UpgraderIsRuning").gameObject;
            init.progressBg = SceneKit.Sprite(running, "ProgressBg", 528, 20);
            init.progress = SceneKit.Sprite(running, "Progress", 12, 20);

            SceneKit.Activate(root);
        }
    }
}
