/*
 * Queues lines, filled quads and triangles in lists and replays them later with Unity's
 * immediate-mode GL calls, which only show when made during rendering, such as from a camera's
 * post-render callback. Arrows, arcs, circles, polygons and planar grids all reduce to calls to
 * Set, which appends one coloured segment. Each Draw method creates a shared blended material on
 * first use unless SetAndroidMaterial supplied one, sets its first pass and emits vertices. Queued
 * shapes stay until the matching Clear method runs, so they are redrawn every frame until then.
 */
using HomeTypeCore;
using UnityEngine;
using System.Collections.Generic;

namespace HomeTypeCore
{
    /// <summary>
    /// Three corners of one filled triangle queued for DrawTriangles.
    /// </summary>
    public class TrianglesData
    {
        public TrianglesData(Vector3 v0, Vector3 v1, Vector3 v2)
        {
            this.v0 = v0;
            this.v1 = v1;
            this.v2 = v2;
        }
        public Vector3 v0;
        public Vector3 v1;
        public Vector3 v2;
    }


    public class GLDrawLine
    {
        /// <summary>
        /// Added to the z of both ends of every line in Draw only; quads and triangles ignore it.
        /// </summary>
        public float zOffset =0;
        /// <summary>
        /// Because lineMaterial is then already set, the Draw methods use this material and never
        /// build their own.
        /// </summary>
        public void SetAndroidMaterial(Material mat)
        {
            lineMaterial = mat;
            isAndroid = true;
        }

        public void Draw()
        {
            if (!lineMaterial)
                CreateLineMaterial();

            lineMaterial.SetPass(0);

            // All queued lines go into one GL.LINES batch, two vertices per segment, each with its
            // own colour.
            GL.Begin(GL.LINES);

            if (lineDatas != null)
            {
                LineData ld;

                foreach (var v in lineDatas)
                {
                    ld = v;
                    GL.Color(ld.color);
                    GL.Vertex3(ld.startPoint.x, ld.startPoint.y, ld.startPoint.z + zOffset);
                    GL.Vertex3(ld.endPoint.x, ld.endPoint.y, ld.endPoint.z + zOffset);
                }
            }
            GL.End();
        }
        public int GetLength()
        {
            if (lineDatas != null)
                return lineDatas.Count;

            return 0;
        }
        /// <summary>
        /// Each quad gets its own SetPass and Begin/End pair and is filled with a fixed colour; the
        /// overload below takes the colour from the caller.
        /// </summary>
        public void DrawQuads()
        {
            if (quads == null)
                return;

            foreach (var q in quads)
            {
                if (!lineMaterial)
                    CreateLineMaterial();

                lineMaterial.SetPass(0);

                GL.Begin(GL.QUADS);
                GL.Color(new Color(0.98039215686f, 0.94509803922f, 0.89019607842f));
                GL.Vertex3(q.v0.x, q.v0.y, q.v0.z);
                GL.Vertex3(q.v1.x, q.v1.y, q.v1.z);
                GL.Vertex3(q.v2.x, q.v2.y, q.v2.z);
                GL.Vertex3(q.v3.x, q.v3.y, q.v3.z);
                GL.End();
            }
        }
        public void DrawQuads(Color color)
        {
            if (quads == null)
                return;

            foreach (var q in quads)
            {
                if (!lineMaterial)
                    CreateLineMaterial();

                lineMaterial.SetPass(0);

                GL.Begin(GL.QUADS);
                GL.Color(color);
                GL.Vertex3(q.v0.x, q.v0.y, q.v0.z);
                GL.Vertex3(q.v1.x, q.v1.y, q.v1.z);
                GL.Vertex3(q.v2.x, q.v2.y, q.v2.z);
                GL.Vertex3(q.v3.x, q.v3.y, q.v3.z);
                GL.End();
            }
        }
        /// <summary>
        /// All corners of all quads go into one list for SetPolygon, so the outline runs through
        /// the corners in order across quads rather than closing each quad on its own.
        /// </summary>
        public void DrawQuadsLines(List<Quads> quads, Color color)
        {
            if (quads == null)
                return;

            List<Vector3> vs = new List<Vector3>();
            foreach (var v in quads)
            {
                vs.Add(v.v0);
                vs.Add(v.v1);
                vs.Add(v.v2);
                vs.Add(v.v3);
            }

            SetPolygon(vs, color);
        }
        float arrowLen = 0.2f;
        float arrowWidth = 0.04f;
        float space = 1.2f; //间距

        /// <summary>
        /// Unlike Draw and DrawQuads, no GL.Color is issued here.
        /// </summary>
        public void DrawTriangles()
        {
            if (!lineMaterial)
                CreateLineMaterial();

            if (trianglesDatas != null)
            {
                foreach (var v in trianglesDatas)
                {
                    lineMaterial.SetPass(0);
                    GL.Begin(GL.TRIANGLES);
                    GL.Vertex3(v.v0.x, v.v0.y, v.v0.z);
                    GL.Vertex3(v.v1.x, v.v1.y, v.v1.z);
                    GL.Vertex3(v.v2.x, v.v2.y, v.v2.z);
                    GL.End();
                }
            }
        }

        public void AddTriangles(TrianglesData td)
        {
            if (trianglesDatas == null)
                trianglesDatas = new List<TrianglesData>();

            trianglesDatas.Add(td);
        }

        public void ClearTriangles()
        {
            if (trianglesDatas != null)
                trianglesDatas.Clear();
        }


        /// <summary>
        /// Each end gets a triangular head pointing at that end, its base arrowLen back along the
        /// line and arrowWidth to each side; perpdir is the perpendicular in the XY plane. The
        /// shaft is two pieces running from each end toward the middle, leaving a gap of space:
        /// ends 3 apart give two pieces of (3 - 1.2) / 2 = 0.9. Ends 1.2 or less apart get only the
        /// heads.
        /// </summary>
        public void AddArrow(Vector3 v0, Vector3 v1, Color color)
        {
            Vector3 dir = v1 - v0;
            Vector3 perpdir = Vector3.Cross(dir, -Vector3.forward);

            Vector3 p0 = Utility.MovePointAlongDir(v0, dir, arrowLen);
            Vector3 p01 = Utility.MovePointAlongDir(p0, perpdir, arrowWidth);
            Vector3 p02 = Utility.MovePointAlongDir(p0, -perpdir, arrowWidth);
            AddTriangles(new TrianglesData(v0, p01, p02));



            Vector3 p1 = Utility.MovePointAlongDir(v1, -dir, arrowLen);
            Vector3 p11 = Utility.MovePointAlongDir(p1, perpdir, arrowWidth);
            Vector3 p12 = Utility.MovePointAlongDir(p1, -perpdir, arrowWidth);
            AddTriangles(new TrianglesData(v1, p11, p12));

            //剩下距离
            float length = ((v0 - v1).magnitude - space) * 0.5f;
            if (length > 0)
            {
                Vector3 startPoint = Utility.MovePointAlongDir(v0, dir, length);
                Set(v0, startPoint, color);

                Vector3 endpoint = Utility.MovePointAlongDir(v1, -dir, length);
                Set(v1, endpoint, color);
            }


        }

        /// <summary>
        /// Segments per arc, so an arc has circleNum + 1 points and a circle from SetCircle has 40
        /// segments.
        /// </summary>
        int circleNum = 10;

        /// <summary>
        /// Both rays from centre v0 are first set to the given radius, then Slerp between the two
        /// direction vectors walks from v1 to v2 in circleNum equal steps; the points are joined as
        /// an open chain, skipping where NextNode returns -1.
        /// </summary>
        public void SetArc(Vector3 v0, Vector3 v1, Vector3 v2, float radius, Color color)
        {
            v1 = Utility.MovePointAlongDir(v0, v1 - v0, radius);
            v2 = Utility.MovePointAlongDir(v0, v2 - v0, radius);

            Vector3 dir1 = v1 - v0;
            Vector3 dir2 = v2 - v0;

            List<Vector3> vs = new List<Vector3>();
            for (int i = 0; i <= circleNum; i++)
            {
                Vector3 p = Vector3.Slerp(dir1, dir2, (float)i / (float)circleNum) + v0;
                vs.Add(p);
            }

            LoopData ld = new LoopData(vs.Count);
            ld.isLoop = false;

            for (int i = 0; i < ld.Length; i++)
            {
                int next = ld.NextNode(i);
                if (next != -1)
                {
                    Set(vs[i], vs[next], color);
                }
            }
        }


        /// <summary>
        /// Four quarter arcs through the points radius away on +x, +y, -x and -y close a full
        /// circle around v0 in the XY plane.
        /// </summary>
        public void SetCircle(Vector3 v0, float radius, Color color)
        {
            Vector3 v1 = new Vector3(radius, 0, 0) + v0;
            Vector3 v2 = new Vector3(0, radius, 0) + v0;
            Vector3 v3 = new Vector3(-radius, 0) + v0;
            Vector3 v4 = new Vector3(0, -radius, 0) + v0;


            SetArc(v0, v1, v2, radius, color);
            SetArc(v0, v2, v3, radius, color);
            SetArc(v0, v3, v4, radius, color);
            SetArc(v0, v4, v1, radius, color);

        }

        public void AddQuads(Quads q)
        {
            if (quads == null)
                quads = new List<Quads>();

            quads.Add(q);
        }
        /// <summary>
        /// Drops the list itself; AddQuads makes a new one on its next call.
        /// </summary>
        public void ClearQuads()
        {
            quads = null;
        }

        private void CreateLineMaterial()
        {
            // Inline shader source for one blended pass that takes vertex colour, with depth
            // writes and face culling off, so GL.Color shows on lines seen from either side.
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                                            "SubShader { Pass {" +
                                            "     Blend SrcAlpha OneMinusSrcAlpha" +
                                            "     ZWrite Off Cull Off Fog { Mode Off }" +
                                            "     BindChannels {" +
                                            "      Bind \"vertex\", vertex Bind \"color\", color }} } }");
            // HideAndDontSave keeps the material and its shader out of the editor's object lists,
            // unsaved and alive across scene loads.
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
        //用于安卓
        Material lineMaterial;

        struct LineData
        {
            public Vector3 startPoint;
            public Vector3 endPoint;
            public Color color;
        }

        List<LineData> lineDatas;
        List<Quads> quads;
        List<TrianglesData> trianglesDatas;

        /// <summary>
        /// Every shape helper ends here; the list is created on first use.
        /// </summary>
        public void Set(Vector3 s, Vector3 e, Color color)
        {
            if (lineDatas == null)
                lineDatas = new List<LineData>();

            LineData ldg;
            ldg.startPoint = s;
            ldg.endPoint = e;
            ldg.color = color;

            lineDatas.Add(ldg);
        }
        /// <summary>
        /// Closing the outline relies on NextNode giving a valid index for every i, including the
        /// last; a -1 would make vs[next] throw.
        /// </summary>
        public void SetPolygon(List<Vector3> vs, Color color)
        {

            LoopData ld = new LoopData(vs.Count);

            for (int i = 0; i < vs.Count; i++)
            {
                int next = ld.NextNode(i);
                Set(vs[i], vs[next], color);
            }
        }

        public void SetPolygon(Vector3[] vs, Color color)
        {
            List<Vector3> t = new List<Vector3>();
            t.AddRange(vs);
            SetPolygon(t, color);

        }

        /// <summary>
        /// Open polyline of vs.Count - 1 segments; fewer than two points queue nothing.
        /// </summary>
        public void SetLines(List<Vector3> vs, Color color)
        {
            for (int i = 0; i < vs.Count - 1; i++)
            {
                Set(vs[i], vs[i + 1], color);
            }
        }
        private bool isAndroid = false;

        /// <summary>
        /// Lines sit every deltaX along x and every deltaY along y from start; a line whose offset
        /// from start is a whole number gets c2 and the rest c1. For example deltaX 0.25 with nX 8
        /// gives nine vertical lines, and those at offsets 0, 1 and 2 use c2.
        /// </summary>
        public void DrawPlaneGrid(Vector3 start, float deltaX, float deltaY, int nX, int nY, Color c1, Color c2)
        {

            float height = deltaY * nY;
            float width = deltaX * nX;
            for (int i = 0; i <= nX; i++)
            {
                float x = i * deltaX;
                Vector3 p0 = new Vector3(start.x + x, start.y, start.z);
                Vector3 p2 = new Vector3(start.x + x, start.y + height, start.z);
                if (Mathf.Ceil(x) == x)
                    Set(p0, p2, c2);
                else
                    Set(p0, p2, c1);
            }
            for (int i = 0; i <= nY; i++)
            {
                float y = i * deltaY;
                Vector3 p0 = new Vector3(start.x, start.y + y, start.z);
                Vector3 p2 = new Vector3(start.x + width, start.y + y, start.z);
                if (Mathf.Ceil(y) == y)
                    Set(p0, p2, c2);
                else
                    Set(p0, p2, c1);
            }

            // The two rings mark the grid's centre, at the z of start.
            Vector3 start01 = start + new Vector3(nX * deltaX / 2f, nY * deltaY / 2f, 0);
            SetCircle(start01, 0.1f, c1);
            SetCircle(start01, 0.05f, c1);
        }

        /// <summary>
        /// Only lines are dropped; quads and triangles need ClearQuads and ClearTriangles.
        /// </summary>
        public void Clear()
        {
            if (lineDatas != null)
                lineDatas.Clear();
            lineDatas = null;
        }

    }
}
