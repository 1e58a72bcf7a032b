// Headless stand-in for the Unity engine: UnityEngine.Physics.
namespace UnityEngine
{
    /// <summary>
    /// Raycasts scan every registered collider that is enabled, active in the hierarchy and on a
    /// masked layer, keeping the nearest hit within distance; a zero direction hits nothing.
    /// </summary>
    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return _cast(ray, distance, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return _cast(ray, distance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return _cast(new Ray(origin, direction), distance, layerMask, out hitInfo);
        }

        private static bool _cast(Ray ray, float distance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (ray.direction == Vector3.zero)
                return false;
            Collider._all.RemoveAll(c => c == null);
            bool found = false;
            float best = distance;
            Collider[] colliders = Collider._all.ToArray();
            foreach (Collider c in colliders)
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy)
                    continue;
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0)
                    continue;
                RaycastHit h;
                if (c._raycast(ray, best, out h) && (!found || h.distance < best))
                {
                    best = h.distance;
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }
    }
}
