// Stand-in for the Unity engine: Random over one seedable System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        public static int Range(int min, int max) { return max > min ? s_Rng.Next(min, max) : max < min ? s_Rng.Next(max + 1, min + 1) : min; }
        /// <summary>
        /// Never returns max, since NextDouble stays below 1; Unity's float Range can also return
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)s_Rng.NextDouble(); }

        // uniform over all orientations
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble(), a = 2 * System.Math.PI * s_Rng.NextDouble(), b = 2 * System.Math.PI * s_Rng.NextDouble();
                double r1 = System.Math.Sqrt(1 - u1), r2 = System.Math.Sqrt(u1);
                return new Quaternion((float)(r1 * System.Math.Sin(a)), (float)(r1 * System.Math.Cos(a)), (float)(r2 * System.Math.Sin(b)), (float)(r2 * System.Math.Cos(b)));
            }
        }
    }
}
