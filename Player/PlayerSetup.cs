// Everything the Player does before the first frame except opening its window: the project settings,
// the install folder (dataPath, persistentDataPath, working directory), the Resources, the scene table
// and the web service address. Tests call Prepare the same way and then load the scene they need.
using UnityEngine;

namespace Player
{
    public static class PlayerSetup
    {
        /// Returns the full path of the install folder.
        public static string Prepare(Options options)
        {
            ProjectSettings.Apply();
            string install = Install.Prepare(options.Install);
            PlayerResources.Register();
            Scenes.Scenes.RegisterAll(options.AppType);
            // ClientInit reads it when the "Update" scene starts.
            ClientInit.host = options.Host;
            return install;
        }
    }
}
