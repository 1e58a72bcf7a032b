// Headless stand-in for the Unity engine: UnityEngine.Mesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private int[] _triangles = new int[0];
        private Bounds _bounds;
        internal Component _owner;

        public Mesh()
        {
        }

        internal Mesh _copy()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m._vertices = (Vector3[])_vertices.Clone();
            m._normals = (Vector3[])_normals.Clone();
            m._uv = (Vector2[])_uv.Clone();
            m._colors = (Color[])_colors.Clone();
            m._triangles = (int[])_triangles.Clone();
            m._bounds = _bounds;
            return m;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = value != null ? (Color[])value.Clone() : new Color[0]; }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                // Accepts any indices here, while Unity rejects triangles that point past the
                // vertex array and logs an error.
                _triangles = value != null ? (int[])value.Clone() : new int[0];
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _colors = new Color[0];
            _triangles = new int[0];
            _bounds = new Bounds();
        }

        public void MarkDynamic()
        {
        }

        /// <summary>
        /// Leaves vertex and triangle order unchanged, whereas Unity reorders them for faster
        /// rendering.
        /// </summary>
        public void Optimize()
        {
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                _bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            for (int i = 1; i < _vertices.Length; i++)
                b.Encapsulate(_vertices[i]);
            _bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length)
                    continue;
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
                n[i] = n[i].normalized;
            _normals = n;
        }

        /// <summary>
        /// Takes every triangle of each mesh and ignores subMeshIndex, whereas Unity combines only
        /// the chosen submesh.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector3> normals = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            List<Color> colors = new List<Color>();
            List<int> triangles = new List<int>();
            bool anyNormals = false, anyUv = false, anyColors = false;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                    continue;
                anyNormals |= ci.mesh._normals.Length > 0;
                anyUv |= ci.mesh._uv.Length > 0;
                anyColors |= ci.mesh._colors.Length > 0;
            }
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null)
                    continue;
                int offset = vertices.Count;
                for (int i = 0; i < m._vertices.Length; i++)
                {
                    vertices.Add(ci.transform.MultiplyPoint3x4(m._vertices[i]));
                    if (anyNormals)
                        normals.Add(i < m._normals.Length ? ci.transform.MultiplyVector(m._normals[i]).normalized : Vector3.zero);
                    if (anyUv)
                        uv.Add(i < m._uv.Length ? m._uv[i] : Vector2.zero);
                    if (anyColors)
                        colors.Add(i < m._colors.Length ? m._colors[i] : Color.white);
                }
                foreach (int t in m._triangles)
                    triangles.Add(t + offset);
            }
            _vertices = vertices.ToArray();
            _normals = normals.ToArray();
            _uv = uv.ToArray();
            _colors = colors.ToArray();
            _triangles = triangles.ToArray();
            RecalculateBounds();
        }
    }
}
