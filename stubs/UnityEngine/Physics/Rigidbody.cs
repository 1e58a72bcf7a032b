// Headless stand-in for the Unity engine: UnityEngine.Rigidbody.
namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>
    /// No physics step runs in this stub: gravity, drag and velocity never move the object, and
    /// forces change velocity at once.
    /// </summary>
    public class Rigidbody : Component
    {
        private float _mass = 1f;
        private float _drag;
        private bool _useGravity = true;
        private bool _isKinematic;
        private RigidbodyInterpolation _interpolation;
        private Vector3 _velocity;
        private Vector3 _angularVelocity;

        public float mass
        {
            get { return _mass; }
            set { _mass = value; }
        }

        public float drag
        {
            get { return _drag; }
            set { _drag = value; }
        }

        public bool useGravity
        {
            get { return _useGravity; }
            set { _useGravity = value; }
        }

        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        public RigidbodyInterpolation interpolation
        {
            get { return _interpolation; }
            set { _interpolation = value; }
        }

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = value; }
        }

        private Vector3 _change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / _mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / _mass;
                default: return v;
            }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!_isKinematic)
                _velocity += _change(force, mode);
        }

        /// <summary>
        /// Torque is divided by mass, as force is, and not by an inertia tensor as in Unity.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!_isKinematic)
                _angularVelocity += _change(torque, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        public void AddRelativeTorque(float x, float y, float z)
        {
            AddRelativeTorque(new Vector3(x, y, z), ForceMode.Force);
        }
    }
}
