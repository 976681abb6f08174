// Part of the stand-in for the Unity engine: GUITexture (texture and pixel inset kept; nothing is drawn).
namespace UnityEngine
{
    public sealed class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }
}
