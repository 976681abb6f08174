// Stand-in for the Unity engine: Random.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        static System.Random s_Random = new System.Random();
        /// <summary>
        /// This lock lets any thread call these methods, while Unity's Random throws when called
        /// off the main thread.
        /// </summary>
        static readonly object s_Lock = new object();

        static double Next()
        {
            lock (s_Lock)
            {
                return s_Random.NextDouble();
            }
        }

        // Inclusive of 1.
        static float Value01()
        {
            lock (s_Lock)
            {
                return s_Random.Next(0, 16777217) / 16777216f;
            }
        }

        public static float value { get { return Value01(); } }

        public static float Range(float min, float max)
        {
            return min + (max - min) * Value01();
        }

        public static Quaternion rotation
        {
            get
            {
                double u1 = Next();
                double u2 = Next() * Math.PI * 2.0;
                double u3 = Next() * Math.PI * 2.0;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
