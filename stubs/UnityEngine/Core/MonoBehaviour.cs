// Headless stand-in for the Unity engine: UnityEngine.MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> _all = new List<MonoBehaviour>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal bool _awakened;
        internal bool _started;
        internal bool _enabledCalled;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private readonly List<InvokeTimer> _invokes = new List<InvokeTimer>();

        private class InvokeTimer
        {
            public string methodName;
            public float due;
            public float rate;
        }

        // Messages

        internal static MethodInfo _findMessage(Type type, string name, int argCount)
        {
            Dictionary<string, MethodInfo> methods;
            if (!_messageCache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                _messageCache[type] = methods;
            }
            string key = argCount == 0 ? name : name + "/" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    int count = m.GetParameters().Length;
                    if (count == argCount)
                    {
                        found = m;
                        break;
                    }
                    if (count == 0 && fallback == null)
                        fallback = m;
                }
            }
            if (found == null)
                found = fallback;
            methods[key] = found;
            return found;
        }

        internal object _call(string name)
        {
            return _invoke(_findMessage(GetType(), name, 0), null);
        }

        internal object _call(string name, object arg)
        {
            return _invoke(_findMessage(GetType(), name, 1), arg);
        }

        private object _invoke(MethodInfo method, object arg)
        {
            if (method == null)
                return null;
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
            try
            {
                return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal bool _sendMessage(string name, object value)
        {
            MethodInfo method = _findMessage(GetType(), name, 1);
            if (method == null)
                return false;
            _invoke(method, value);
            return true;
        }

        internal void _awakeAndEnable()
        {
            if (!_awakened)
            {
                _awakened = true;
                _call("Awake");
            }
            if (_destroyed)
                return;
            if (_enabled && !_enabledCalled && _gameObject.activeInHierarchy)
            {
                _enabledCalled = true;
                _call("OnEnable");
            }
        }

        internal void _deactivate()
        {
            if (_enabledCalled)
            {
                _enabledCalled = false;
                _call("OnDisable");
            }
            StopAllCoroutines();
        }

        internal void _destroyMessage()
        {
            if (_awakened)
            {
                _awakened = false;
                _call("OnDestroy");
            }
        }

        internal void _clearRunning()
        {
            StopAllCoroutines();
            _invokes.Clear();
            _enabledCalled = false;
        }

        internal override void _enabledChanged()
        {
            if (_destroyed || _gameObject == null)
                return;
            if (_enabled)
            {
                if (_awakened && !_enabledCalled && _gameObject.activeInHierarchy)
                {
                    _enabledCalled = true;
                    _call("OnEnable");
                }
            }
            else if (_enabledCalled)
            {
                _enabledCalled = false;
                _call("OnDisable");
            }
        }

        internal void _start()
        {
            _started = true;
            IEnumerator routine = _call("Start") as IEnumerator;
            if (routine != null)
                StartCoroutine(routine);
        }

        // Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return _startCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = _findMessage(GetType(), methodName, 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = _invoke(method, value) as IEnumerator;
            if (routine == null)
                return null;
            return _startCoroutine(routine, methodName);
        }

        private Coroutine _startCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (_destroyed || _gameObject == null || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            _coroutines.Add(c);
            c._step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._methodName == methodName)
                    c._stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._routine == routine)
                    c._stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
                routine._stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
                c._stop();
        }

        internal void _stepCoroutines()
        {
            if (_coroutines.Count == 0)
                return;
            foreach (Coroutine c in _coroutines.ToArray())
                if (!_destroyed && c._ready())
                    c._step();
        }

        // Invoke

        public void Invoke(string methodName, float time)
        {
            _invokes.Add(new InvokeTimer { methodName = methodName, due = Time.time + time, rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            _invokes.Add(new InvokeTimer { methodName = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            _invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            _invokes.RemoveAll(i => i.methodName == methodName);
        }

        public bool IsInvoking()
        {
            return _invokes.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return _invokes.Exists(i => i.methodName == methodName);
        }

        internal void _runInvokes()
        {
            if (_invokes.Count == 0)
                return;
            foreach (InvokeTimer timer in _invokes.ToArray())
            {
                if (_destroyed || timer.due > Time.time || !_invokes.Contains(timer))
                    continue;
                if (timer.rate > 0f)
                    timer.due += timer.rate;
                else
                    _invokes.Remove(timer);
                MethodInfo method = _findMessage(GetType(), timer.methodName, 0);
                if (method == null)
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + timer.methodName + " couldn't be called.");
                else
                    _invoke(method, null);
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
