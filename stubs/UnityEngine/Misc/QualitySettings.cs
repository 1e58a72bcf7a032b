// Headless stand-in for the Unity engine: UnityEngine.QualitySettings.
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        private static int _vSyncCount = 1;

        /// <summary>
        /// Only stored here; in Unity the value also changes frame pacing.
        /// </summary>
        public static int vSyncCount
        {
            get { return _vSyncCount; }
            set { _vSyncCount = value; }
        }
    }
}
