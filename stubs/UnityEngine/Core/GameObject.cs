// Headless stand-in for the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> _all = new List<GameObject>();

        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal int _layer;
        internal string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            _name = name;
            _transform = new Transform();
            _attach(_transform);
            _all.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Any number is stored, while Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        /// <summary>
        /// Any string is accepted, while Unity throws when the tag is not defined in its tag list.
        /// </summary>
        public string tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public void SetActive(bool value)
        {
            // A destroyed object is ignored silently, while Unity throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (_activeSelf == value || _destroyed)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was == now)
                return;
            if (now)
                _activate(this, true);
            else
                _deactivate(this, true);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            _attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
                mb._awakeAndEnable();
            return c;
        }

        internal void _attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                MonoBehaviour._all.Add(mb);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T && !c._destroyed)
                    return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c) && !c._destroyed)
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
                if ((c.GetType().Name == type || c.GetType().FullName == type) && !c._destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in _components)
                if (c is T && !c._destroyed)
                    found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
                _collect(_transform, includeInactive, found);
            return found.ToArray();
        }

        private static void _collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            foreach (Component c in t._gameObject._components)
                if (c is T && !c._destroyed)
                    found.Add((T)(object)c);
            foreach (Transform child in t._children)
                if (includeInactive || child._gameObject._activeSelf)
                    _collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy)
                    continue;
                T c = t._gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in _components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb._destroyed && mb._sendMessage(methodName, value))
                        received = true;
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in _all)
            {
                if (go._destroyed || go._name != path[path.Length - 1] || !go.activeInHierarchy)
                    continue;
                Transform t = go._transform;
                int i = path.Length - 2;
                for (; i >= 0 && path[i].Length > 0; i--)
                {
                    t = t._parent;
                    if (t == null || t._gameObject._name != path[i])
                        break;
                }
                if (i < 0 || (i == 0 && path[0].Length == 0 && t._parent == null))
                    return go;
            }
            return null;
        }

        internal static void _activate(GameObject go, bool root)
        {
            if (go._destroyed || (!root && !go._activeSelf) || !go.activeInHierarchy)
                return;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb._destroyed && go.activeInHierarchy)
                    mb._awakeAndEnable();
            }
            foreach (Transform child in go._transform._children.ToArray())
                _activate(child._gameObject, false);
        }

        internal static void _deactivate(GameObject go, bool root)
        {
            if (go._destroyed || (!root && !go._activeSelf))
                return;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb._destroyed)
                    mb._deactivate();
            }
            foreach (Transform child in go._transform._children.ToArray())
                _deactivate(child._gameObject, false);
        }

        internal void _removeComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb._deactivate();
                mb._destroyMessage();
                mb._clearRunning();
            }
            _components.Remove(c);
            c._destroyed = true;
        }

        internal static void _destroy(GameObject go)
        {
            if (go._destroyed)
                return;
            if (go.activeInHierarchy)
                _deactivate(go, true);
            _destroyMessages(go);
            Transform parent = go._transform._parent;
            if (parent != null)
                parent._children.Remove(go._transform);
            go._transform._parent = null;
            _markDestroyed(go);
        }

        private static void _destroyMessages(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb._destroyed)
                    mb._destroyMessage();
            }
            foreach (Transform child in go._transform._children.ToArray())
                _destroyMessages(child._gameObject);
        }

        private static void _markDestroyed(GameObject go)
        {
            go._destroyed = true;
            foreach (Component c in go._components)
            {
                c._destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    mb._clearRunning();
            }
            foreach (Transform child in go._transform._children)
                _markDestroyed(child._gameObject);
        }

        internal static void _removeDestroyed()
        {
            _all.RemoveAll(go => go._destroyed);
        }

        internal static void _destroyAll()
        {
            foreach (GameObject go in _all)
            {
                go._destroyed = true;
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        mb._clearRunning();
                }
            }
            _all.Clear();
        }
    }
}
