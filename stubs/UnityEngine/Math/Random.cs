// Stand-in for Unity's Random (UnityEngine): System.Random reseeded by InitState, Unity's Range rules.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// Seeding gives a repeatable sequence, but not the numbers Unity's own generator gives for
        /// that seed.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value => rng.Next(0x1000001) / (float)0x1000000;
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? rng.Next(minInclusive, maxExclusive) :
            minInclusive > maxExclusive ? minInclusive - rng.Next(minInclusive - maxExclusive) : minInclusive;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), phi = (float)(rng.NextDouble() * 2.0 * Math.PI), r = MathF.Sqrt(1f - z * z);
                return new Vector3(r * MathF.Cos(phi), r * MathF.Sin(phi), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);

        public static Quaternion rotation
        {
            get
            {
                double u1 = rng.NextDouble(), u2 = rng.NextDouble() * 2 * Math.PI, u3 = rng.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
