// Headless stand-in for the Unity engine: UnityEngine.Renderer.
namespace UnityEngine
{
    /// <summary>
    /// Keeps one materials array: material and materials swap each entry not owned by this renderer
    /// for an owned copy with an (Instance) suffix. Bounds maps the mesh bounds to world space, or
    /// is zero-size at the position when there is no mesh.
    /// </summary>
    public class Renderer : Component
    {
        private bool _enabled = true;
        private bool _castShadows = true;
        private bool _receiveShadows = true;
        private Material[] _sharedMaterials = new Material[0];

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool castShadows
        {
            get { return _castShadows; }
            set { _castShadows = value; }
        }

        public bool receiveShadows
        {
            get { return _receiveShadows; }
            set { _receiveShadows = value; }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0)
                    _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material material
        {
            get
            {
                if (_sharedMaterials.Length == 0)
                    return null;
                return _instance(0);
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[_sharedMaterials.Length];
                for (int i = 0; i < result.Length; i++)
                    result[i] = _instance(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        private Material _instance(int index)
        {
            Material m = _sharedMaterials[index];
            if (m != null && !ReferenceEquals(m._owner, this))
            {
                m = new Material(m);
                m.name = _sharedMaterials[index].name + " (Instance)";
                m._owner = this;
                _sharedMaterials[index] = m;
            }
            return m;
        }

        public Bounds bounds
        {
            get
            {
                Mesh mesh = _mesh();
                if (mesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                Bounds b = mesh.bounds;
                return Collider._boxWorldBounds(transform.localToWorldMatrix, b.center, b.size);
            }
        }

        internal virtual Mesh _mesh()
        {
            return null;
        }
    }
}
