namespace UnityEngine
{
    public struct AnimatorTransitionInfo
    {
        private float _normalizedTime;

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }
    }
}
