// Scene "<isTouch>Config": Config (with its JSonManager) on the UIRoot, the loading bar it reports each
// step on, and the timeout panel a failed step shows (background and the exit button, Config.Exit).
using UnityEngine;

namespace Player.Scenes
{
    public static class ConfigScene
    {
        public const string Name = "Config";

        public static void Build()
        {
            int ui = SceneKit.LayerOf(HomeTypeCore.LayerName.UI);
            GameObject root = SceneKit.UIRootObject("UI Root", ui, 1 << ui, out UICamera uiCamera);
            SceneKit.Add<JSonManager>(root);
            Config config = SceneKit.Add<Config>(root);
            config.nguilpc = SceneKit.Loading(root, "UI_Loading");

            GameObject timeout = SceneKit.Hidden(root, "Timeout");
            config.timeout = timeout;
            config.timeoutBg = SceneKit.Sprite(timeout, "Background", 800, 500).gameObject;
            config.exitButtonBg = SceneKit.Button(timeout, "Exit", config, "Exit").gameObject;

            SceneKit.Activate(root);
        }
    }
}
