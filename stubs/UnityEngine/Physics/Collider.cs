// Headless stand-in for the Unity engine: UnityEngine.Collider.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> _all = new List<Collider>();

        private bool _enabled = true;
        private bool _isTrigger;

        public Collider()
        {
            _all.Add(this);
        }

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public Bounds bounds
        {
            get { return _worldBounds(); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!_enabled)
                return false;
            return _raycast(ray, maxDistance, out hitInfo);
        }

        internal virtual Bounds _worldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>
        /// The base collider has no shape in this stub, so its raycast always misses and its bounds
        /// are a zero-size box at the transform position.
        /// </summary>
        internal virtual bool _raycast(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        internal static Bounds _boxWorldBounds(Matrix4x4 localToWorld, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(localToWorld.MultiplyPoint3x4(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    (i & 1) == 0 ? -e.x : e.x,
                    (i & 2) == 0 ? -e.y : e.y,
                    (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(localToWorld.MultiplyPoint3x4(center + corner));
            }
            return b;
        }

        internal bool _raycastBox(Ray ray, float maxDistance, Vector3 center, Vector3 size, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
            Vector3 o = worldToLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = worldToLocal.MultiplyVector(ray.direction);
            Vector3 min = center - new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
            Vector3 max = center + new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;

            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (float.IsNaN(o[i]) || float.IsNaN(d[i]) || float.IsInfinity(o[i]) || float.IsInfinity(d[i]))
                    return false;
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                    s = 1f;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                    side = s;
                }
                if (t2 < tExit)
                    tExit = t2;
                if (tEnter > tExit)
                    return false;
            }
            if (axis < 0 || tEnter < 0f || tEnter > maxDistance)
                return false;

            Vector3 normal = new Vector3(worldToLocal[axis, 0], worldToLocal[axis, 1], worldToLocal[axis, 2]) * side;
            hitInfo.point = ray.origin + ray.direction * tEnter;
            hitInfo.normal = normal.normalized;
            hitInfo.distance = tEnter;
            hitInfo._collider = this;
            return true;
        }
    }
}
