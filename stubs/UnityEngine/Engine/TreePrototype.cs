// Part of the stand-in for the Unity engine: TreePrototype (the model a terrain's trees use).
namespace UnityEngine
{
    public sealed class TreePrototype
    {
        public GameObject prefab { get; set; }
    }
}
