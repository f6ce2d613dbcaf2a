// Engine stand-in: UnityEngine.Random, the engine's random numbers (one shared System.Random).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random Rng = new System.Random();

        public static float value => (float)Rng.NextDouble();

        // The int form leaves max out, the float form takes both ends.
        public static int Range(int min, int max) => max > min ? Rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (v.sqrMagnitude > 1);
                return v;
            }
        }

        // Uniform over all rotations (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u = value, a = value * 2 * Mathf.PI, b = value * 2 * Mathf.PI, s = MathF.Sqrt(1 - u), t = MathF.Sqrt(u);
                return new Quaternion(s * MathF.Sin(a), s * MathF.Cos(a), t * MathF.Sin(b), t * MathF.Cos(b));
            }
        }
    }
}
