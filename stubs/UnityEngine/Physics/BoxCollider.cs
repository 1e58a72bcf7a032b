// Headless stand-in for the Unity engine: UnityEngine.BoxCollider.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        private bool _fitted;
        private Vector3 _center;
        private Vector3 _size;

        public Vector3 center
        {
            get { _fit(); return _center; }
            set { _fit(); _center = value; }
        }

        public Vector3 size
        {
            get { _fit(); return _size; }
            set { _fit(); _size = value; }
        }

        /// <summary>
        /// Fits to the MeshFilter's mesh bounds on the first read or write of center or size, not
        /// when the collider is added as in Unity.
        /// </summary>
        private void _fit()
        {
            if (_fitted)
                return;
            _fitted = true;
            _center = Vector3.zero;
            _size = Vector3.one;
            MeshFilter mf = GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null)
            {
                Bounds b = mf.sharedMesh.bounds;
                _center = b.center;
                _size = b.size;
            }
        }

        internal override Bounds _worldBounds()
        {
            return _boxWorldBounds(transform.localToWorldMatrix, center, size);
        }

        internal override bool _raycast(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            return _raycastBox(ray, maxDistance, center, size, out hitInfo);
        }
    }
}
