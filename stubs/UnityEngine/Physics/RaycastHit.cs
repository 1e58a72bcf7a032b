// Headless stand-in for the Unity engine: UnityEngine.RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider _collider;
        private Vector3 _point;
        private Vector3 _normal;
        private float _distance;

        public Vector3 point
        {
            get { return _point; }
            set { _point = value; }
        }

        public Vector3 normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        public float distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        public Collider collider
        {
            get { return _collider; }
        }

        /// <summary>
        /// Always the collider's transform, while Unity gives the attached Rigidbody's transform
        /// when there is one.
        /// </summary>
        public Transform transform
        {
            get { return _collider != null ? _collider.transform : null; }
        }
    }
}
