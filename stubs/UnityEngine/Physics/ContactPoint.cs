// Headless stand-in for the Unity engine: UnityEngine.ContactPoint.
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
