// Headless stand-in for the Unity engine: UnityEngine.AudioSource. Keeps what it was told to play; plays nothing.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private float _volume = 1f;
        private float _pitch = 1f;
        private bool _loop;
        private bool _playing;
        private bool _paused;

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>
        /// Nothing ends playback here, so isPlaying stays true until Stop or Pause, even for a clip
        /// that doesn't loop, unlike Unity.
        /// </summary>
        public void Play()
        {
            _playing = true;
            _paused = false;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            _paused = _paused || _playing;
            _playing = false;
        }

        public void UnPause()
        {
            _playing = _playing || _paused;
            _paused = false;
        }
    }
}
