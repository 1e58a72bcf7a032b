// Headless stand-in for the Unity engine: UnityEngine.MeshFilter.
namespace UnityEngine
{
    /// <summary>
    /// Reading mesh makes a new or copied mesh this filter owns.
    /// </summary>
    public sealed class MeshFilter : Component
    {
        private Mesh _sharedMesh;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set { _sharedMesh = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (_sharedMesh == null)
                {
                    _sharedMesh = new Mesh();
                    _sharedMesh._owner = this;
                }
                else if (!ReferenceEquals(_sharedMesh._owner, this))
                {
                    _sharedMesh = _sharedMesh._copy();
                    _sharedMesh._owner = this;
                }
                return _sharedMesh;
            }
            set
            {
                _sharedMesh = value;
                if (value != null)
                    value._owner = this;
            }
        }
    }
}
