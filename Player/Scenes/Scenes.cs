// The build's scene list: the launcher first (index 0), then the scenes the scripts load by name
// ("<isTouch>" + name). Tests call RegisterAll (again after PlayerLoop.Reset if they like: it only
// replaces the table entries) and then load a scene with PlayerLoop.LoadLevelNow.
using UnityEngine;

namespace Player.Scenes
{
    public static class Scenes
    {
        /// Told the name of each scene as it starts to load (the Player logs it).
        public static System.Action<string> loading;

        /// Registers every scene builder. appType is the build variant of the launcher
        /// (NGUISeparationCustomer.AppType): "" desktop (the Player's), "T" or "W" touch.
        public static void RegisterAll(string appType = "")
        {
            string prefix = appType ?? "";
            Register(LauncherScene.Name, delegate { LauncherScene.Build(prefix); });
            Register(prefix + UpdateScene.Name, UpdateScene.Build);
            Register(prefix + ConfigScene.Name, ConfigScene.Build);
            Register(prefix + UICommScene.Name, UICommScene.Build);
            Register(prefix + HomeDesignScene.Name, HomeDesignScene.Build);
            Register(prefix + View3dScene.Name, View3dScene.Build);
        }

        static void Register(string name, System.Action build)
        {
            PlayerLoop.RegisterScene(name, delegate
            {
                if (loading != null) loading(name);
                build();
            });
        }

        public static string First
        {
            get { return LauncherScene.Name; }
        }
    }
}
