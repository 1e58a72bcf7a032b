// Headless stand-in for the Unity engine: UnityEngine.MeshCollider.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        private bool _meshSet;
        private Mesh _sharedMesh;
        private bool _convex;

        public Mesh sharedMesh
        {
            get
            {
                if (!_meshSet)
                {
                    _meshSet = true;
                    MeshFilter mf = GetComponent<MeshFilter>();
                    if (mf != null)
                        _sharedMesh = mf.sharedMesh;
                }
                return _sharedMesh;
            }
            set
            {
                _meshSet = true;
                _sharedMesh = value;
            }
        }

        public bool convex
        {
            get { return _convex; }
            set { _convex = value; }
        }

        internal override Bounds _worldBounds()
        {
            Mesh m = sharedMesh;
            if (m == null)
                return base._worldBounds();
            Bounds b = m.bounds;
            return _boxWorldBounds(transform.localToWorldMatrix, b.center, b.size);
        }

        /// <summary>
        /// The ray is tested against the mesh's bounding box, not its triangles as in Unity, so it
        /// can hit where Unity would miss, and convex has no effect.
        /// </summary>
        internal override bool _raycast(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            Mesh m = sharedMesh;
            if (m == null)
            {
                hitInfo = new RaycastHit();
                return false;
            }
            Bounds b = m.bounds;
            return _raycastBox(ray, maxDistance, b.center, b.size, out hitInfo);
        }
    }
}
