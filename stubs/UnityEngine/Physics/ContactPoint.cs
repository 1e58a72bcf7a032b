namespace UnityEngine
{
    public struct ContactPoint
    {
        private Collider _otherCollider;

        public Collider otherCollider
        {
            get { return _otherCollider; }
        }
    }
}
