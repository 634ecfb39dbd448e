// Stand-in for Unity's physics (not the real UnityEngine): colliders, queries, rigidbodies and particles as axis-aligned boxes; no rotation, slopes, skin width, mass, forces, friction, bounce, QueryTriggerInteraction, or particle spread, lifetime and gravity.
using System;

namespace UnityEngine
{
    // An axis-aligned box in world space.
    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = new Vector3(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f);
        }

        public Vector3 min => center - extents;

        public Vector3 max => center + extents;

        // They share more than a touching face (each side shrunk by eps).
        internal bool Overlaps(Bounds o, float eps = 1e-5f)
        {
            Vector3 a0 = min, a1 = max, b0 = o.min, b1 = o.max;
            return a0.x < b1.x - eps && b0.x < a1.x - eps
                && a0.y < b1.y - eps && b0.y < a1.y - eps
                && a0.z < b1.z - eps && b0.z < a1.z - eps;
        }

        // The point is inside or on the surface.
        internal bool Holds(Vector3 p)
        {
            Vector3 a0 = min, a1 = max;
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y && p.z >= a0.z && p.z <= a1.z;
        }

        // The point of the box nearest to p.
        internal Vector3 Closest(Vector3 p)
        {
            Vector3 a0 = min, a1 = max;
            return new Vector3(Math.Clamp(p.x, a0.x, a1.x), Math.Clamp(p.y, a0.y, a1.y), Math.Clamp(p.z, a0.z, a1.z));
        }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        internal static bool Contains(int mask, int layer) => layer >= 0 && layer < 32 && (mask & (1 << layer)) != 0;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }

        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Triggers count for both queries.
        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return PhysicsWorld.Colliders(c => LayerMask.Contains(layerMask, c.gameObject.layer)
                && (position - c.WorldBox().Closest(position)).sqrMagnitude <= radius * radius).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            PhysicsWorld.Cast(origin, direction.normalized, maxDistance, layerMask, c => true, out hitInfo);
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector3 center { get; set; } = Vector3.zero;

        // Enabled, alive, on an active scene object.
        internal bool Exists => this != null && enabled && gameObject != null && gameObject.activeInHierarchy && !gameObject.IsTemplate;

        // Center and size times the unsigned scale.
        internal Bounds WorldBox()
        {
            Vector3 s = transform.lossyScale;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            return new Bounds(transform.position + Vector3.Scale(center, s), Size(s));
        }

        internal abstract Vector3 Size(Vector3 scale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 Size(Vector3 scale) => Vector3.Scale(size, scale);
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector3 Size(Vector3 scale)
        {
            float d = 2f * (Math.Abs(radius) * Math.Max(scale.x, Math.Max(scale.y, scale.z)));
            return new Vector3(d, d, d);
        }
    }

    // A capsule kept as the box around it.
    public class CharacterController : Collider
    {
        internal const float StepOffset = 0.3f;

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override Vector3 Size(Vector3 scale)
        {
            float r = Math.Abs(radius) * Math.Max(scale.x, scale.z);
            float h = Math.Max(Math.Abs(height) * scale.y * 0.5f, r);
            return new Vector3(2f * r, 2f * h, 2f * r);
        }

        // Sub-steps no longer than the box's smallest half size (no tunnelling), each followed by the push-out.
        public void Move(Vector3 motion)
        {
            if (!Exists)
            {
                return;
            }
            // Triggers and bodies do not block it: a body thrown from inside the player must not shove it.
            var solids = PhysicsWorld.Colliders(c => PhysicsWorld.Solid(c, this) && c.GetComponentInParent<Rigidbody>() == null);
            Vector3 e = WorldBox().extents;
            float step = Math.Max(0.05f, Math.Min(e.x, Math.Min(e.y, e.z)));
            int n = Math.Clamp((int)Math.Ceiling(motion.magnitude / step), 1, 200);
            Vector3 part = motion * (1f / n);
            for (int i = 0; i < n; i++)
            {
                transform.position = transform.position + part;
                for (int pass = 0; pass < 4; pass++)
                {
                    bool moved = false;
                    foreach (Collider c in solids)
                    {
                        Bounds me = WorldBox(), other = c.WorldBox();
                        if (me.Overlaps(other))
                        {
                            transform.position = transform.position + WayOut(me.min, me.max, other.min, other.max);
                            moved = true;
                        }
                    }
                    if (!moved)
                    {
                        break;
                    }
                }
            }
        }

        // Up onto a box whose top is at most StepOffset above the feet, else the shortest of the six ways out.
        private static Vector3 WayOut(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
        {
            float[] d = { b1.x - a0.x, b0.x - a1.x, b1.y - a0.y, b0.y - a1.y, b1.z - a0.z, b0.z - a1.z };
            int k = 0;
            for (int i = 1; i < 6; i++)
            {
                if (Math.Abs(d[i]) < Math.Abs(d[k]))
                {
                    k = i;
                }
            }
            if (d[2] <= StepOffset)
            {
                k = 2;
            }
            return new Vector3(k < 2 ? d[k] : 0f, k / 2 == 1 ? d[k] : 0f, k > 3 ? d[k] : 0f);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; } = Vector3.zero;
        public bool useGravity { get; set; } = true;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        // Outward normal of the face that was hit.
        public Vector3 normal { get; internal set; }
    }

    // What a rigidbody's object is told it ran into.
    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }

        public ContactPoint GetContact(int index) => contacts[index];
    }

    public class ParticleSystem : Component
    {
        public float startSpeed { get; set; } = 5f;
        internal bool shapeEnabled = true;

        // A view on the system: enabled writes back.
        public struct ShapeModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.shapeEnabled; }
                set { system.shapeEnabled = value; }
            }
        }

        public ShapeModule shape => new ShapeModule { system = this };

        public void Emit(int count) => PhysicsWorld.Launch(this, count);
    }
}
