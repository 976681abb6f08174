// Part of the stand-in for the Unity engine: Flare (an asset with a name).
namespace UnityEngine
{
    public sealed class Flare : Object
    {
        public Flare()
        {
            name = "";
        }
    }
}
