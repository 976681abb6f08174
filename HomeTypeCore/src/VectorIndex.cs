/*
 * A point of an outline together with its index in that outline. It is a class, so "no point"
 * is null, and Copy gives an independent snapshot.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class VectorIndex
    {
        public Vector3 v;
        public int index;

        public VectorIndex(Vector3 v, int index)
        {
            this.v = v;
            this.index = index;
        }

        public VectorIndex Copy()
        {
            return new VectorIndex(v, index);
        }
    }
}
