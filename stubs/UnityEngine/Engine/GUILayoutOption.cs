// Part of the stand-in for the Unity engine: GUILayoutOption (a width, height or stretch of a layout control).
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly object value;

        internal GUILayoutOption(string kind, object value)
        {
            this.kind = kind;
            this.value = value;
        }
    }
}
