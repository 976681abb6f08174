// Stand-in for the Unity engine: Random.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        static System.Random s_Random = new System.Random();
        static int s_Seed;
        static readonly object s_Lock = new object();

        public static int seed
        {
            get { return s_Seed; }
            set
            {
                lock (s_Lock)
                {
                    s_Seed = value;
                    s_Random = new System.Random(value);
                }
            }
        }

        public static void InitState(int seed)
        {
            Random.seed = seed;
        }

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

        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            lock (s_Lock)
            {
                if (max > min)
                {
                    return (int)(min + (long)(s_Random.NextDouble() * ((long)max - min)));
                }
                return (int)(max + 1 + (long)(s_Random.NextDouble() * ((long)min - max)));
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = Next() * Math.PI * 2.0;
                double r = Math.Sqrt(Next());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = Next() * 2.0 - 1.0;
                double a = Next() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                return onUnitSphere * (float)Math.Pow(Next(), 1.0 / 3.0);
            }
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
