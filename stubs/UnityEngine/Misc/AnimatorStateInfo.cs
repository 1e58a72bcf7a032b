// Headless stand-in for the Unity engine: UnityEngine.AnimatorStateInfo.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int _nameHash;
        private float _normalizedTime;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            _nameHash = nameHash;
            _normalizedTime = normalizedTime;
        }

        public int nameHash
        {
            get { return _nameHash; }
        }

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }

        public bool IsName(string name)
        {
            // Only nameHash is matched; Unity also accepts full path hashes.
            return Animator.StringToHash(name) == _nameHash;
        }
    }
}
