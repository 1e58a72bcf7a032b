// Headless stand-in for the Unity engine: UnityEngine.Animator.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private float _speed = 1f;
        private int _stateHash;
        private float _stateTime;
        private float _stateClock;
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public float speed
        {
            get { return _speed; }
            set
            {
                _stateTime = _normalizedTime();
                _stateClock = Time.time;
                _speed = value;
            }
        }

        /// <summary>
        /// Time advances one unit per second times speed, with no clip length, while Unity measures
        /// normalized time in clip lengths.
        /// </summary>
        private float _normalizedTime()
        {
            return _stateTime + (Time.time - _stateClock) * _speed;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _stateHash = stateNameHash;
            _stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            _stateClock = Time.time;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateHash, _normalizedTime());
        }

        /// <summary>
        /// Always an empty transition, because this stub never transitions between states.
        /// </summary>
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }
}
