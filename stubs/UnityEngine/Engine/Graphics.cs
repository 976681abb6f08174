// Part of the stand-in for the Unity engine: Graphics (the calls are accepted; nothing is drawn).
namespace UnityEngine
{
    public sealed class Graphics
    {
        private Graphics()
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
