// Headless stand-in for the Unity engine: UnityEngine.ParticleSystem.
namespace UnityEngine
{
    /// <summary>
    /// Only stores start size and speed values.
    /// </summary>
    public class ParticleSystem : Component
    {
        private float _startSize = 1f;
        private float _startSpeed = 5f;

        public float startSize
        {
            get { return _startSize; }
            set { _startSize = value; }
        }

        public float startSpeed
        {
            get { return _startSpeed; }
            set { _startSpeed = value; }
        }
    }
}
