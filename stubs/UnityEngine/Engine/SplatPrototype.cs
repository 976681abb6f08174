// Part of the stand-in for the Unity engine: SplatPrototype (a texture layer of a terrain's alphamaps).
namespace UnityEngine
{
    public sealed class SplatPrototype
    {
        public Texture2D texture { get; set; }
    }
}
