// Stand-in for Unity's physics (not the real UnityEngine): a body that flies and falls and stops at the first solid box it touches; no mass, forces, rotation, friction or bounce.
namespace UnityEngine
{
    /// <summary>Moved by PhysicsWorld on every fixed step.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; } = Vector3.zero;
        public bool useGravity { get; set; } = true;

        public Rigidbody()
        {
            PhysicsWorld.Touch();
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; }
        /// <summary>Outward normal of the face that was hit.</summary>
        public Vector3 normal { get; }

        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }
    }

    /// <summary>What a rigidbody's object is told it ran into.</summary>
    public class Collision
    {
        public Collider collider { get; }
        public ContactPoint[] contacts { get; }

        internal Collision(Collider collider, ContactPoint[] contacts)
        {
            this.collider = collider;
            this.contacts = contacts;
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public ContactPoint GetContact(int index)
        {
            return contacts[index];
        }
    }
}
