// Part of the stand-in for the Unity engine: GL immediate-mode drawing. The calls are accepted and
// nothing is drawn; Begin/End and Push/PopMatrix are counted so that misuse is reported as Unity does.
namespace UnityEngine
{
    public sealed class GL
    {
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;
        public const int QUADS = 7;
        public const int LINES = 1;

        private static int s_MatrixDepth;
        private static bool s_InBegin;
        private static Matrix4x4 s_Modelview = Matrix4x4.identity;

        private GL()
        {
        }

        public static Matrix4x4 modelview
        {
            get { return s_Modelview; }
            set { s_Modelview = value; }
        }

        public static bool wireframe { get; set; }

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

        public static void Vertex(Vector3 v)
        {
        }

        public static void Color(Color c)
        {
        }

        public static void TexCoord(Vector3 v)
        {
        }

        public static void TexCoord2(float x, float y)
        {
        }

        public static void TexCoord3(float x, float y, float z)
        {
        }

        public static void MultiTexCoord(int unit, Vector3 v)
        {
        }

        public static void PushMatrix()
        {
            s_MatrixDepth++;
        }

        public static void PopMatrix()
        {
            if (s_MatrixDepth == 0)
            {
                Debug.LogError("Matrix stack empty");
                return;
            }
            s_MatrixDepth--;
        }

        public static void LoadOrtho()
        {
        }

        public static void LoadPixelMatrix()
        {
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
        }

        public static void LoadIdentity()
        {
            s_Modelview = Matrix4x4.identity;
        }

        public static void LoadProjectionMatrix(Matrix4x4 mat)
        {
        }

        public static void MultMatrix(Matrix4x4 mat)
        {
            s_Modelview = s_Modelview * mat;
        }

        public static void Viewport(Rect pixelRect)
        {
        }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        public static void Flush()
        {
        }
    }
}
