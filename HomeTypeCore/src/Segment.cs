/*
 * Edge between two points with their indices and an owning polygon id; length and midpoint are
 * worked out once in the constructor, so changing v0 or v1 later does not update them.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class Segment
    {
        public Vector3 v0;
        public Vector3 v1;
        public int index0;
        public int index1;
        public int overPolyID;

        public float length;
        public Vector3 center;
        public Segment(Vector3 v0, Vector3 v1, int index0, int index1, int overPolyID)
        {
            this.v0 = v0;
            this.v1 = v1;
            this.index0 = index0;
            this.index1 = index1;
            this.overPolyID = overPolyID;

            length = (v0 - v1).magnitude;
            center = Vector3.Lerp(v0, v1, 0.5f);

        }

    }
}
