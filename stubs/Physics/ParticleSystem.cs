// Stand-in for Unity's physics (not the real UnityEngine): particles as instant rays from the system along its forward; no spread, lifetime, gravity, visuals or hits on the struck object's side.
namespace UnityEngine
{
    /// <summary>
    /// Emit sends each particle along transform.forward; the first collider on that line (not under
    /// the system's own root, not one holding the start) makes OnParticleCollision(thatObject)
    /// arrive at the system's object once the flight time (distance / startSpeed) has passed, in a
    /// later frame's AfterUpdate.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float startSpeed { get; set; } = 5f;
        internal bool shapeEnabled = true;
        // Particles emitted so far.
        internal int emitted;

        public ParticleSystem()
        {
            PhysicsWorld.Touch();
        }

        /// <summary>A view on the system: setting enabled writes back to it.</summary>
        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.shapeEnabled; }
                set { system.shapeEnabled = value; }
            }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                emitted++;
                PhysicsWorld.Launch(this);
            }
        }
    }
}
