// Headless stand-in for the Unity engine: UnityEngine.Camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3
    }

    public enum TransparencySortMode
    {
        Default = 0,
        Perspective = 1,
        Orthographic = 2
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> _cameras = new List<Camera>();

        private bool _orthographic;
        private float _orthographicSize = 5f;
        private float _fieldOfView = 60f;
        private float _nearClipPlane = 0.3f;
        private float _farClipPlane = 1000f;
        private float _aspect;
        private bool _aspectSet;
        private float _depth;
        private int _cullingMask = -1;
        private CameraClearFlags _clearFlags = CameraClearFlags.Skybox;
        private Color _backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        private Rect _rect = new Rect(0f, 0f, 1f, 1f);
        private RenderTexture _targetTexture;
        private RenderingPath _renderingPath = RenderingPath.UsePlayerSettings;
        private TransparencySortMode _transparencySortMode;

        public Camera()
        {
            _cameras.Add(this);
        }

        private static List<Camera> _live()
        {
            _cameras.RemoveAll(c => c == null);
            List<Camera> result = new List<Camera>();
            foreach (Camera c in _cameras)
            {
                if (c.enabled && c.gameObject.activeInHierarchy)
                    result.Add(c);
            }
            return result;
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in _live())
                {
                    if (c.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return _live().ToArray(); }
        }

        public bool orthographic
        {
            get { return _orthographic; }
            set { _orthographic = value; }
        }

        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        public float fieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return _nearClipPlane; }
            set { _nearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return _farClipPlane; }
            set { _farClipPlane = value; }
        }

        public float aspect
        {
            get
            {
                if (_aspectSet)
                    return _aspect;
                Rect r = pixelRect;
                return r.height != 0f ? r.width / r.height : 1f;
            }
            set
            {
                _aspect = value;
                _aspectSet = true;
            }
        }

        public float depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        public int cullingMask
        {
            get { return _cullingMask; }
            set { _cullingMask = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return _clearFlags; }
            set { _clearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; }
        }

        public Rect rect
        {
            get { return _rect; }
            set { _rect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = _targetWidth();
                float h = _targetHeight();
                return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
            }
            set
            {
                float w = _targetWidth();
                float h = _targetHeight();
                _rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public RenderTexture targetTexture
        {
            get { return _targetTexture; }
            set { _targetTexture = value; }
        }

        public RenderingPath renderingPath
        {
            get { return _renderingPath; }
            set { _renderingPath = value; }
        }

        public TransparencySortMode transparencySortMode
        {
            get { return _transparencySortMode; }
            set { _transparencySortMode = value; }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 camToWorld = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * camToWorld.inverse;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (_orthographic)
                {
                    float a = aspect;
                    return Matrix4x4.Ortho(-_orthographicSize * a, _orthographicSize * a, -_orthographicSize, _orthographicSize, _nearClipPlane, _farClipPlane);
                }
                return Matrix4x4.Perspective(_fieldOfView, aspect, _nearClipPlane, _farClipPlane);
            }
        }

        /// <summary>
        /// Does nothing, so this stub draws no image, unlike Unity, which renders to targetTexture
        /// or the screen.
        /// </summary>
        public void Render()
        {
        }

        private float _targetWidth()
        {
            return _targetTexture != null ? _targetTexture.width : Screen.width;
        }

        private float _targetHeight()
        {
            return _targetTexture != null ? _targetTexture.height : Screen.height;
        }

        private float _tanHalfFov()
        {
            return Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = _orthographic ? _orthographicSize : local.z * _tanHalfFov();
            float halfW = halfH * aspect;
            return new Vector3(0.5f + 0.5f * local.x / halfW, 0.5f + 0.5f * local.y / halfH, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = _orthographic ? _orthographicSize : position.z * _tanHalfFov();
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, _nearClipPlane));
            Vector3 direction = _orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect r = pixelRect;
            return ViewportPointToRay(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, 0f));
        }
    }
}
