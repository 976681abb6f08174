/*
 * Shared line buffer of the 3D views: helpers queue lines (selection boxes, transform axes) and
 * the cameras replay them from OnPostRender with Draw. It keeps one GLDrawLine.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public static class DrawLine
    {
        static GLDrawLine gl = new GLDrawLine();

        public static void Set(Vector3 s, Vector3 e, Color color)
        {
            gl.Set(s, e, color);
        }

        /// <summary>
        /// 在相机的 OnPostRender 中调用。
        /// </summary>
        public static void Draw()
        {
            gl.Draw();
        }

        public static void Clear()
        {
            gl.Clear();
        }
    }
}
