// Headless stand-in for the Unity engine: UnityEngine.Time.
namespace UnityEngine
{
    public static class Time
    {
        internal const float _step = 1f / 60f;

        internal static double _time;
        private static double _unscaledTime;
        private static float _deltaTime = _step;
        private static float _timeScale = 1f;
        private static int _frameCount;
        private static float _fixedDeltaTime = 0.02f;

        public static float deltaTime
        {
            get { return _deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return _step; }
        }

        public static float time
        {
            get { return (float)_time; }
        }

        public static float unscaledTime
        {
            get { return (float)_unscaledTime; }
        }

        /// <summary>
        /// This counts fixed 1/60 s steps added by _advance, not wall-clock time as in Unity, so it
        /// moves only when frames are advanced.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)_unscaledTime; }
        }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        public static int frameCount
        {
            get { return _frameCount; }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }

        internal static void _advance()
        {
            _frameCount++;
            _deltaTime = _step * _timeScale;
            _time += _deltaTime;
            _unscaledTime += _step;
        }

        internal static void _reset()
        {
            _time = 0;
            _unscaledTime = 0;
            _deltaTime = _step;
            _timeScale = 1f;
            _frameCount = 0;
            _fixedDeltaTime = 0.02f;
        }
    }
}
