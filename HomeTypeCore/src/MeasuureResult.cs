/*
 * Where one measurement label goes: its position in the plan, its text and the rotation that lays
 * it along the measured line.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class MeasuureResult
    {
        public Vector3 position;
        public string text;
        public Quaternion rotation = Quaternion.identity;
    }
}
