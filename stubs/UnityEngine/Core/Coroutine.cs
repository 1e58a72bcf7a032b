// Headless stand-in for the Unity engine: UnityEngine.Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal readonly string _methodName;
        internal bool _done;
        private bool _running;
        private int _resumeFrame;
        private double _resumeTime;
        private Coroutine _waitFor;
        private readonly List<Coroutine> _waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _routine = routine;
            _methodName = methodName;
        }

        internal bool _ready()
        {
            return !_done && !_running && Time.frameCount >= _resumeFrame && Time._time >= _resumeTime
                && (_waitFor == null || _waitFor._done);
        }

        internal void _step()
        {
            _waitFor = null;
            bool more;
            _running = true;
            try
            {
                more = _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            _running = false;
            if (_done)
                return;
            if (!more)
            {
                _finish();
                return;
            }
            object current = _routine.Current;
            // Any yielded value other than WaitForSeconds or a coroutine resumes on the next
            // frame, WaitForEndOfFrame included, while Unity resumes WaitForEndOfFrame at the end
            // of the same frame.
            _resumeFrame = Time.frameCount + 1;
            _resumeTime = double.MinValue;
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null)
            {
                _resumeTime = Time._time + wait._seconds;
                return;
            }
            Coroutine nested = current as Coroutine;
            IEnumerator nestedRoutine = current as IEnumerator;
            if (nested == null && nestedRoutine != null)
                nested = _owner.StartCoroutine(nestedRoutine);
            if (nested != null && !nested._done)
            {
                _waitFor = nested;
                nested._waiters.Add(this);
            }
        }

        internal void _stop()
        {
            if (!_done)
                _finish();
        }

        private void _finish()
        {
            _done = true;
            _owner._coroutines.Remove(this);
            Coroutine[] waiters = _waiters.ToArray();
            _waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w._waitFor != this || w._done)
                    continue;
                w._waitFor = null;
                if (!w._owner._destroyed && !w._running)
                    w._step();
            }
        }
    }
}
