// Headless stand-in for the Unity engine: UnityEngine.SphereCollider.
namespace UnityEngine
{
    /// <summary>
    /// Places the sphere at the world-transformed center with radius times the largest absolute
    /// lossy scale axis; a ray starting inside the sphere hits nothing.
    /// </summary>
    public class SphereCollider : Collider
    {
        private Vector3 _center;
        private float _radius = 0.5f;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        private float _worldRadius()
        {
            Vector3 s = transform.lossyScale;
            return Mathf.Abs(_radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        internal override Bounds _worldBounds()
        {
            float r = _worldRadius();
            return new Bounds(transform.TransformPoint(_center), new Vector3(r, r, r) * 2f);
        }

        internal override bool _raycast(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 c = transform.TransformPoint(_center);
            float r = _worldRadius();
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = Vector3.Dot(oc, oc) - r * r;
            if (cc < 0f)
                return false;
            float disc = b * b - cc;
            if (disc < 0f)
                return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance)
                return false;
            hitInfo.point = ray.origin + ray.direction * t;
            hitInfo.normal = r > 0f ? (hitInfo.point - c) / r : -ray.direction;
            hitInfo.distance = t;
            hitInfo._collider = this;
            return true;
        }
    }
}
