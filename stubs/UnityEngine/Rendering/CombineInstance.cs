// Headless stand-in for the Unity engine: UnityEngine.CombineInstance.
namespace UnityEngine
{
    /// <summary>
    /// Pairs a mesh with its transform matrix.
    /// </summary>
    public struct CombineInstance
    {
        private Mesh _mesh;
        private Matrix4x4 _transform;

        public Mesh mesh
        {
            get { return _mesh; }
            set { _mesh = value; }
        }

        public Matrix4x4 transform
        {
            get { return _transform; }
            set { _transform = value; }
        }
    }
}
