// Stand-in for Unity's physics (not the real UnityEngine): colliders as axis-aligned boxes; rotation, skin width and slopes are not modelled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An axis-aligned box in world space.</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = new Vector3(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f);
        }

        public Vector3 size
        {
            get { return extents * 2f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }

        // True when the boxes share more than a touching face (each side shrunk by eps).
        internal bool Overlaps(Bounds other, float eps = 1e-5f)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            return a0.x < b1.x - eps && b0.x < a1.x - eps
                && a0.y < b1.y - eps && b0.y < a1.y - eps
                && a0.z < b1.z - eps && b0.z < a1.z - eps;
        }

        // True when the point is inside or on the surface.
        internal bool ContainsOrTouches(Vector3 p)
        {
            Vector3 a0 = min, a1 = max;
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y && p.z >= a0.z && p.z <= a1.z;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        protected Collider()
        {
            PhysicsWorld.Touch();
        }

        internal abstract Bounds WorldBox();

        // Enabled, alive, on an active scene object.
        internal bool Exists
        {
            get
            {
                return this != null && enabled && gameObject != null && gameObject.activeInHierarchy && !gameObject.IsTemplate;
            }
        }

        internal static Vector3 AbsScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBox()
        {
            Vector3 scale = AbsScale(transform);
            return new Bounds(transform.position + Mul(center, scale), Mul(size, scale));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBox()
        {
            Vector3 scale = AbsScale(transform);
            float r = Math.Abs(radius) * Math.Max(scale.x, Math.Max(scale.y, scale.z));
            return new Bounds(transform.position + Mul(center, scale), new Vector3(2f * r, 2f * r, 2f * r));
        }
    }

    /// <summary>
    /// A capsule kept as the box around it. Move pushes it out of solid colliders along the
    /// shortest way; a box whose top is at most StepOffset above the feet is climbed instead.
    /// </summary>
    public class CharacterController : Collider
    {
        internal const float StepOffset = 0.3f;

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; } = Vector3.zero;

        internal override Bounds WorldBox()
        {
            Vector3 scale = AbsScale(transform);
            float r = Math.Abs(radius) * Math.Max(scale.x, scale.z);
            float halfHeight = Math.Max(Math.Abs(height) * scale.y * 0.5f, r);
            return new Bounds(transform.position + Mul(center, scale), new Vector3(2f * r, 2f * halfHeight, 2f * r));
        }

        public void Move(Vector3 motion)
        {
            if (!Exists)
            {
                return;
            }
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in PhysicsWorld.Colliders())
            {
                if (!c.isTrigger && !PhysicsWorld.SameRoot(c, this))
                {
                    solids.Add(c);
                }
            }
            // Sub-steps no longer than the box's smallest half size, so a fast move cannot tunnel.
            Vector3 e = WorldBox().extents;
            float step = Math.Max(0.05f, Math.Min(e.x, Math.Min(e.y, e.z)));
            int n = (int)Math.Ceiling(motion.magnitude / step);
            n = Math.Clamp(n, 1, 200);
            Vector3 part = motion * (1f / n);
            for (int i = 0; i < n; i++)
            {
                transform.position = transform.position + part;
                PushOut(solids);
            }
        }

        private void PushOut(List<Collider> solids)
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                foreach (Collider c in solids)
                {
                    Bounds me = WorldBox();
                    Bounds other = c.WorldBox();
                    if (!me.Overlaps(other))
                    {
                        continue;
                    }
                    transform.position = transform.position + PushOutOf(me, other);
                    moved = true;
                }
                if (!moved)
                {
                    return;
                }
            }
        }

        private static Vector3 PushOutOf(Bounds me, Bounds other)
        {
            Vector3 a0 = me.min, a1 = me.max, b0 = other.min, b1 = other.max;
            float up = b1.y - a0.y;
            if (up <= StepOffset)
            {
                return new Vector3(0f, up, 0f);
            }
            float[] pushes = { b1.x - a0.x, -(a1.x - b0.x), up, -(a1.y - b0.y), b1.z - a0.z, -(a1.z - b0.z) };
            int best = 0;
            for (int i = 1; i < pushes.Length; i++)
            {
                if (Math.Abs(pushes[i]) < Math.Abs(pushes[best]))
                {
                    best = i;
                }
            }
            float d = pushes[best];
            switch (best / 2)
            {
                case 0: return new Vector3(d, 0f, 0f);
                case 1: return new Vector3(0f, d, 0f);
                default: return new Vector3(0f, 0f, d);
            }
        }
    }
}
