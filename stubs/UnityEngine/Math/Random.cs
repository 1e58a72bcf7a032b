// Headless stand-in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static int _seed = 1;
        private static System.Random _rng = new System.Random(_seed);

        /// <summary>
        /// This seeds System.Random, so a given seed yields different numbers here than in Unity.
        /// </summary>
        public static void InitState(int seed)
        {
            _seed = seed;
            _rng = new System.Random(seed);
        }

        public static int seed
        {
            get { return _seed; }
            set { InitState(value); }
        }

        /// <summary>
        /// NextDouble never returns 1, so this stub's value lies in [0,1), while Unity's includes
        /// 1.0.
        /// </summary>
        public static float value { get { return (float)_rng.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min < max) return min + _rng.Next(max - min);
            if (min > max) return min - _rng.Next(min - max);
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = value * 2f - 1f;
                float angle = value * 2f * Mathf.PI;
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
    }
}
