// Headless stand-in for the Unity engine: UnityEngine.AnimatorTransitionInfo.
namespace UnityEngine
{
    public struct AnimatorTransitionInfo
    {
        private float _normalizedTime;

        /// <summary>
        /// Never assigned, so always 0 here; Unity reports how far the transition has run.
        /// </summary>
        public float normalizedTime
        {
            get { return _normalizedTime; }
        }
    }
}
