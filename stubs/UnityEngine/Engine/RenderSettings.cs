// Part of the stand-in for the Unity engine: RenderSettings (the scene's render state, kept).
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        private RenderSettings()
        {
        }

        public static Material skybox { get; set; }
    }
}
