// Stand-in for Unity's physics (not the real UnityEngine): the per-frame work (triggers, particle hits, rigidbody steps) over axis-aligned boxes; no rotation, no friction or bounce, no continuous contacts beyond a first touch.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Hooks the physics into the host's frame: rigidbodies move on FixedStepped, trigger messages
    /// and due particle hits go out on AfterUpdate, pending state is dropped on Resetting.
    /// </summary>
    internal static class PhysicsWorld
    {
        // Trigger pairs that overlapped at the last AfterUpdate.
        private static HashSet<Pair> triggerPairs = new HashSet<Pair>();
        // Particles in flight.
        private static readonly List<Particle> particles = new List<Particle>();
        // Solid colliders each rigidbody is resting against (OnCollisionEnter went out once).
        private static readonly Dictionary<Rigidbody, HashSet<Collider>> touching = new Dictionary<Rigidbody, HashSet<Collider>>();

        static PhysicsWorld()
        {
            Host.FixedStepped += StepBodies;
            Host.AfterUpdate += AfterUpdate;
            Host.Resetting += Clear;
        }

#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Touch()
        {
            // Running this runs the static constructor once.
        }

        private static void Clear()
        {
            triggerPairs.Clear();
            particles.Clear();
            touching.Clear();
        }

        /// <summary>Every collider that exists now: enabled, on an active scene object.</summary>
        internal static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go == null || !go.activeInHierarchy || go.IsTemplate)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.Exists)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        internal static bool SameRoot(Component a, Component b)
        {
            return ReferenceEquals(a.transform.root, b.transform.root);
        }

        /// <summary>Nearest hit along a normalized ray; skips colliders under skipRoot's root and those holding the origin.</summary>
        internal static bool Cast(Vector3 origin, Vector3 dir, float maxDistance, int layerMask, Component skipRoot, out RaycastHit hit)
        {
            hit = new RaycastHit();
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                if (!LayerMask.Contains(layerMask, c.gameObject.layer) || (skipRoot != null && SameRoot(c, skipRoot)))
                {
                    continue;
                }
                Bounds box = c.WorldBox();
                if (box.ContainsOrTouches(origin))
                {
                    continue;
                }
                if (RayBox(origin, dir, box, out float t, out Vector3 normal) && t >= 0f && t <= maxDistance && t < best)
                {
                    best = t;
                    found = true;
                    hit = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
                }
            }
            return found;
        }

        /// <summary>
        /// Slab test: the distance along dir at which the ray enters the box, and the outward normal
        /// of the face it enters through. On an axis the ray does not move along, it must lie strictly
        /// between the faces. tNear may be negative when the origin is inside.
        /// </summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Bounds box, out float tNear, out Vector3 normal)
        {
            tNear = float.NegativeInfinity;
            normal = Vector3.zero;
            float tFar = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            Vector3 lo = box.min, hi = box.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), mn = Get(lo, i), mx = Get(hi, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi <= mn || oi >= mx)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (mn - oi) / di;
                float t2 = (mx - oi) / di;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                    sign = di > 0f ? -1f : 1f;
                }
                tFar = Math.Min(tFar, t2);
            }
            if (axis < 0 || tNear > tFar || tFar < 0f)
            {
                return false;
            }
            normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            return true;
        }

        internal static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        // ---- Triggers ----

        // A trigger pair needs a moving side, as in Unity: a CharacterController or a Rigidbody on the collider's object or above.
        private static bool HasBody(Collider c)
        {
            if (c is CharacterController)
            {
                return true;
            }
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent<Rigidbody>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        private static void AfterUpdate()
        {
            UpdateTriggers();
            DeliverParticles();
        }

        private static void UpdateTriggers()
        {
            List<Collider> cols = Colliders();
            List<Bounds> boxes = new List<Bounds>();
            List<bool> bodies = new List<bool>();
            foreach (Collider c in cols)
            {
                boxes.Add(c.WorldBox());
                bodies.Add(HasBody(c));
            }
            HashSet<Pair> now = new HashSet<Pair>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if ((cols[i].isTrigger || cols[j].isTrigger) && (bodies[i] || bodies[j])
                        && !SameRoot(cols[i], cols[j]) && boxes[i].Overlaps(boxes[j]))
                    {
                        now.Add(new Pair(cols[i], cols[j]));
                    }
                }
            }
            List<(Pair pair, string message)> sends = new List<(Pair, string)>();
            foreach (Pair p in triggerPairs)
            {
                if (!now.Contains(p))
                {
                    sends.Add((p, "OnTriggerExit"));
                }
            }
            foreach (Pair p in now)
            {
                sends.Add((p, triggerPairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter"));
            }
            triggerPairs = now;
            foreach ((Pair p, string message) in sends)
            {
                Send(p.a, message, p.b);
                Send(p.b, message, p.a);
            }
        }

        private static void Send(Collider self, string message, Collider other)
        {
            if (self is null || self.gameObject == null)
            {
                return;
            }
            self.gameObject.SendMessageToBehaviours(message, other);
        }

        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair p && Equals(p);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }

        // ---- Particles ----

        private struct Particle
        {
            public ParticleSystem system;
            public GameObject target;
            public float due;
            public int frame;
        }

        internal static void Launch(ParticleSystem system)
        {
            float speed = system.startSpeed;
            if (speed <= 0f)
            {
                return;
            }
            Vector3 dir = system.transform.forward.normalized;
            if (Cast(system.transform.position, dir, float.PositiveInfinity, -1, system, out RaycastHit hit))
            {
                particles.Add(new Particle { system = system, target = hit.collider.gameObject, due = Time.time + hit.distance / speed, frame = Time.frameCount });
            }
        }

        private static void DeliverParticles()
        {
            List<Particle> due = new List<Particle>();
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                if (Time.time >= p.due && Time.frameCount > p.frame)
                {
                    due.Insert(0, p);
                    particles.RemoveAt(i);
                }
            }
            foreach (Particle p in due)
            {
                // A particle dies with its system (destroyed or switched off) and hits nothing that is gone.
                if (p.system != null && p.system.gameObject != null && p.system.gameObject.activeInHierarchy && p.target != null)
                {
                    p.system.gameObject.SendMessageToBehaviours("OnParticleCollision", p.target);
                }
            }
        }

        // ---- Rigidbodies ----

        private static void StepBodies()
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Rigidbody gone in new List<Rigidbody>(touching.Keys))
            {
                if (gone == null)
                {
                    touching.Remove(gone);
                }
            }
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go != null && go.activeInHierarchy && !go.IsTemplate)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Rigidbody rb && rb != null)
                        {
                            bodies.Add(rb);
                        }
                    }
                }
            }
            foreach (Rigidbody rb in bodies)
            {
                if (rb != null && rb.gameObject.activeInHierarchy)
                {
                    Step(rb, Time.fixedDeltaTime);
                }
            }
        }

        private static Bounds BodyBox(Rigidbody rb)
        {
            Collider own = rb.gameObject.GetComponent<Collider>();
            if (own != null && own.enabled)
            {
                return own.WorldBox();
            }
            return new Bounds(rb.transform.position, Vector3.zero);
        }

        private static void Step(Rigidbody rb, float dt)
        {
            if (!touching.TryGetValue(rb, out HashSet<Collider> resting))
            {
                resting = new HashSet<Collider>();
                touching[rb] = resting;
            }
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                if (!c.isTrigger && !SameRoot(c, rb))
                {
                    solids.Add(c);
                }
            }

            Vector3 motion = rb.velocity * dt;
            if (rb.useGravity)
            {
                rb.velocity = rb.velocity + Physics.gravity * dt;
            }
            float length = motion.magnitude;
            if (length > 1e-9f)
            {
                // Sweep the body's box: its center as a ray against each solid box grown by the body's half size.
                Bounds body = BodyBox(rb);
                Vector3 dir = motion * (1f / length);
                float best = float.PositiveInfinity;
                Collider hitCollider = null;
                Vector3 hitNormal = Vector3.zero;
                foreach (Collider c in solids)
                {
                    Bounds box = c.WorldBox();
                    Bounds grown = new Bounds(box.center, (box.extents + body.extents) * 2f);
                    // Slightly negative entry counts as touching; deeper means it started inside.
                    if (RayBox(body.center, dir, grown, out float t, out Vector3 normal) && t >= -1e-4f && t <= length && t < best)
                    {
                        best = t;
                        hitCollider = c;
                        hitNormal = normal;
                    }
                }
                if (hitCollider == null)
                {
                    rb.transform.position = rb.transform.position + motion;
                }
                else
                {
                    float t = Math.Max(0f, best);
                    rb.transform.position = rb.transform.position + dir * t;
                    rb.velocity = Vector3.zero;
                    if (!resting.Contains(hitCollider))
                    {
                        resting.Add(hitCollider);
                        Bounds at = BodyBox(rb);
                        Bounds box = hitCollider.WorldBox();
                        Vector3 lo = box.min, hi = box.max;
                        Vector3 point = new Vector3(
                            hitNormal.x != 0f ? (hitNormal.x > 0f ? hi.x : lo.x) : Math.Clamp(at.center.x, lo.x, hi.x),
                            hitNormal.y != 0f ? (hitNormal.y > 0f ? hi.y : lo.y) : Math.Clamp(at.center.y, lo.y, hi.y),
                            hitNormal.z != 0f ? (hitNormal.z > 0f ? hi.z : lo.z) : Math.Clamp(at.center.z, lo.z, hi.z));
                        Collision collision = new Collision(hitCollider, new ContactPoint[] { new ContactPoint(point, hitNormal) });
                        rb.gameObject.SendMessageToBehaviours("OnCollisionEnter", collision);
                    }
                }
            }

            // Forget what the body no longer touches, so touching it again sends OnCollisionEnter again.
            Bounds now = BodyBox(rb);
            Bounds near = new Bounds(now.center, (now.extents + new Vector3(1e-3f, 1e-3f, 1e-3f)) * 2f);
            resting.RemoveWhere(c => c == null || !c.Exists || !near.Overlaps(c.WorldBox(), 0f));
        }
    }
}
