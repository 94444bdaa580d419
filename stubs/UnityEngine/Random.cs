// Stand-in for the Unity engine: Random, seedable with InitState as in Unity.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        internal static void Reset()
        {
            _random = new System.Random();
        }

        /// <summary>A number in [0, 1].</summary>
        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }

        /// <summary>An int in [min, max): the maximum is excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }

        /// <summary>A float in [min, max]: both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(_random.Next(0, 16777217) / 16777216.0);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
