// Headless stand-in for the Unity engine: UnityEngine.LayerMask.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from the project's layer settings that Unity
        /// reads.
        /// </summary>
        private static readonly string[] _layerNames = new string[]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "UIMask", "groundPlane", "groundDecals", "shrap", "nonRenderShrap", "solidColliders", "cantWalk", "unitSelection",
            "enemySelection", "projectiles", "projectileFreeClip", "", "", "", "", "",
            "", "", "", "", "", "", "", ""
        };

        private int _mask;

        public int value { get { return _mask; } set { _mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask._mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m._mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            for (int i = 0; i < _layerNames.Length; i++)
            {
                if (_layerNames[i] == layerName)
                    return i;
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= _layerNames.Length)
                return "";
            return _layerNames[layer];
        }
    }
}
