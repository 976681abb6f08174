// Part of the stand-in for the Unity engine: GL immediate-mode drawing. The calls are accepted and
// nothing is drawn.
namespace UnityEngine
{
    public sealed class GL
    {
        public const int TRIANGLES = 4;
        public const int QUADS = 7;
        public const int LINES = 1;
        private static bool s_InBegin;

        private GL()
        {
        }

        public static void Begin(int mode)
        {
            s_InBegin = true;
        }

        public static void End()
        {
            s_InBegin = false;
        }

        public static void Vertex3(float x, float y, float z)
        {
        }

        public static void Color(Color c)
        {
        }
    }
}
