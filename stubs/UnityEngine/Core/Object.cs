// Headless stand-in for the Unity engine: UnityEngine.Object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId;
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> _delayedDestroys = new List<KeyValuePair<Object, float>>();

        internal string _name = "";
        internal bool _destroyed;
        internal bool _destroyPending;
        private int _instanceId;

        public Object()
        {
            _instanceId = ++_nextInstanceId;
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && c._gameObject != null)
                    return c._gameObject._name;
                return _name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c._gameObject != null)
                    c._gameObject._name = value;
                else
                    _name = value;
            }
        }

        /// <summary>
        /// Ids here count up from 1 in creation order, which Unity does not promise.
        /// </summary>
        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        private static bool _isNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = _isNull(x);
            bool yNull = _isNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !_isNull(exists);
        }

        // Instantiate

        public static Object Instantiate(Object original)
        {
            return _instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return _instantiate(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)_instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        private static Object _instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (_isNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original)._gameObject;
            // Any other object, such as a ScriptableObject, gets a shallow member copy here, so
            // its lists and arrays stay shared with the original, while Unity copies serialized
            // fields into new ones.
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy._instanceId = ++_nextInstanceId;
                copy._destroyPending = false;
                copy._name = original._name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = _cloneTree(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
                _copyFields(pair.Key, pair.Value, map);

            root._name = source._name + "(Clone)";
            Transform st = source._transform;
            Transform rt = root._transform;
            rt._localPosition = placed ? position : st.position;
            rt._localRotation = placed ? rotation : st.rotation;
            rt._localScale = st._localScale;

            if (root._activeSelf)
                GameObject._activate(root, true);

            object result;
            map.TryGetValue(original, out result);
            return (Object)result;
        }

        private static GameObject _cloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source._name);
            clone._activeSelf = source._activeSelf;
            clone._layer = source._layer;
            clone._tag = source._tag;
            Transform st = source._transform;
            Transform ct = clone._transform;
            ct._localPosition = st._localPosition;
            ct._localRotation = st._localRotation;
            ct._localScale = st._localScale;
            if (parent != null)
            {
                ct._parent = parent;
                parent._children.Add(ct);
            }
            map[source] = clone;
            map[st] = ct;

            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                clone._attach(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in st._children.ToArray())
                _cloneTree(child._gameObject, ct, map, pairs);
            return clone;
        }

        private static void _copyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform))
                    continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && t.Assembly != typeof(Object).Assembly)
                        continue;
                    object value = f.GetValue(source);
                    // Unity does not serialize a value such as a dictionary or a plain class
                    // without Serializable, so its clone keeps its own initial value. This stub
                    // keeps that value only when it is not null; when it is null, the original's
                    // reference is shared.
                    if (!_copiedAsIs(value) && !(value is Array) && !_isList(value) && !(value is Delegate) && !_isSerializableClass(value.GetType()) && f.GetValue(target) != null)
                        continue;
                    f.SetValue(target, _remap(value, map));
                }
            }
        }

        private static bool _copiedAsIs(object value)
        {
            return value == null || value is string || value.GetType().IsValueType || value is Object;
        }

        private static bool _isList(object value)
        {
            Type t = value.GetType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool _isSerializableClass(Type t)
        {
            if (!t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t))
                return false;
            string assembly = t.Assembly.GetName().Name;
            return !(assembly.StartsWith("System") || assembly == "mscorlib" || assembly == "netstandard" || t.Assembly == typeof(Object).Assembly);
        }

        private static object _remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            if (map.TryGetValue(value, out mapped))
                return mapped;

            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                if (!array.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(_remap(array.GetValue(i), map), i);
                return copy;
            }
            if (_isList(value))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(value.GetType(), list.Count);
                map[value] = copy;
                foreach (object item in list)
                    copy.Add(_remap(item, map));
                return copy;
            }
            // Delegates are copied here, and each target that was cloned is swapped for its clone,
            // while Unity does not serialize delegates, so a clone there keeps its own initial
            // value.
            Delegate del = value as Delegate;
            if (del != null)
            {
                Delegate result = null;
                foreach (Delegate d in del.GetInvocationList())
                {
                    Delegate one = d;
                    if (d.Target != null && map.TryGetValue(d.Target, out mapped))
                        one = Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                    result = Delegate.Combine(result, one);
                }
                return result;
            }
            if (_isSerializableClass(value.GetType()))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
                // The map keeps a plain object that several fields share, or that refers back to
                // itself, shared in the clone, while Unity's ordinary serialization gives each
                // field its own copy and stops at a depth limit.
                map[value] = copy;
                for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, _remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        // Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (_isNull(obj) || obj._destroyPending)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (t > 0f)
            {
                _delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
                return;
            }
            obj._destroyPending = true;
            _destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (_isNull(obj))
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            _destroyNow(obj);
        }

        /// <summary>
        /// Does nothing here, while Unity moves the object's root into a scene that is kept when
        /// other scenes load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal static void _processDestroys()
        {
            for (int i = 0; i < _delayedDestroys.Count; i++)
            {
                if (_delayedDestroys[i].Value <= Time.time)
                {
                    Destroy(_delayedDestroys[i].Key);
                    _delayedDestroys.RemoveAt(i);
                    i--;
                }
            }
            while (_destroyQueue.Count > 0)
            {
                Object[] batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (Object o in batch)
                    _destroyNow(o);
            }
        }

        internal static void _resetDestroys()
        {
            _destroyQueue.Clear();
            _delayedDestroys.Clear();
        }

        private static void _destroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                GameObject._destroy(go);
                return;
            }
            Component c = obj as Component;
            if (c != null && c._gameObject != null)
            {
                c._gameObject._removeComponent(c);
                return;
            }
            obj._destroyed = true;
        }

        // Find

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject._all)
            {
                if (go._destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    return go;
                foreach (Component c in go._components)
                    if (!c._destroyed && type.IsInstanceOfType(c))
                        return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject._all)
            {
                if (go._destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go._components)
                    if (!c._destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
                result[i] = (T)found[i];
            return result;
        }
    }
}
