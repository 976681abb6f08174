// Part of the stand-in for the Unity engine: GUIStyle (a name; nothing is drawn).
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public string name = "";
    }
}
