// Headless stand-in for the Unity engine: UnityEngine.Collision.
namespace UnityEngine
{
    public class Collision
    {
        private ContactPoint[] _contacts = new ContactPoint[0];

        public ContactPoint[] contacts
        {
            get { return _contacts; }
        }
    }
}
