// Headless stand-in for the Unity engine: UnityEngine.SkinnedMeshRenderer.
namespace UnityEngine
{
    /// <summary>
    /// Supplies its shared mesh for bounds.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
        private Mesh _sharedMesh;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set { _sharedMesh = value; }
        }

        internal override Mesh _mesh()
        {
            return _sharedMesh;
        }
    }
}
