// Headless stand-in for the Unity engine: UnityEngine.Screen.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int _width = 1024;
        internal static int _height = 768;
        private static int _sleepTimeout = -2;

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }

        /// <summary>
        /// Always 96 here, whereas Unity reports the device's DPI, or 0 if unknown.
        /// </summary>
        public static float dpi
        {
            get { return 96f; }
        }

        public static int sleepTimeout
        {
            get { return _sleepTimeout; }
            set { _sleepTimeout = value; }
        }
    }
}
