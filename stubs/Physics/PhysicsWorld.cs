// Stand-in for Unity's physics (not the real UnityEngine): the per-frame work (rigidbody steps, triggers, particle hits) over axis-aligned boxes; no rotation, friction, bounce or contacts beyond a first touch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Rigidbodies move on FixedStepped; trigger messages and due particle hits go out on AfterUpdate.
    internal static class PhysicsWorld
    {
        // Trigger pairs that overlapped at the last AfterUpdate.
        private static HashSet<(Collider a, Collider b)> triggerPairs = new();
        private static readonly List<(ParticleSystem system, GameObject target, float due, int frame)> particles = new();
        // Solid colliders each rigidbody rests against (OnCollisionEnter went out once).
        private static readonly ConditionalWeakTable<Rigidbody, HashSet<Collider>> touching = new();

#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Init()
        {
            Host.FixedStepped += StepBodies;
            Host.AfterUpdate += () =>
            {
                UpdateTriggers();
                DeliverParticles();
            };
            Host.Resetting += () =>
            {
                triggerPairs.Clear();
                particles.Clear();
                touching.Clear();
            };
        }

        // The colliders that exist now (enabled, on an active scene object) and that keep accepts.
        internal static List<Collider> Colliders(Func<Collider, bool> keep) =>
            Host.SceneObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.Exists && keep(c)).ToList();

        // Colliders under the same top-level object never touch.
        internal static bool SameRoot(Component a, Component b) => ReferenceEquals(a.transform.root, b.transform.root);

        internal static bool Solid(Collider c, Component self) => !c.isTrigger && !SameRoot(c, self);

        // Nearest hit along a unit ray in the mask; a ray never hits a box it starts in.
        internal static bool Cast(Vector3 o, Vector3 d, float max, int mask, Func<Collider, bool> keep, out RaycastHit hit)
        {
            var cols = Colliders(c => LayerMask.Contains(mask, c.gameObject.layer) && keep(c) && !c.WorldBox().Holds(o));
            return Nearest(cols, o, d, max, 0f, Vector3.zero, out hit);
        }

        // The box (grown by grow) that the ray o + t d enters first with minT <= t <= max, and the outward normal there.
        // Slab test: along an axis the ray does not move on, it must lie strictly between the faces.
        private static bool Nearest(List<Collider> cols, Vector3 o, Vector3 d, float max, float minT, Vector3 grow, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in cols)
            {
                Bounds b = c.WorldBox();
                Vector3 lo = b.center - (b.extents + grow), hi = b.center + (b.extents + grow), n = Vector3.zero;
                float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = Get(o, i), di = Get(d, i), mn = Get(lo, i), mx = Get(hi, i);
                    if (Math.Abs(di) < 1e-9f)
                    {
                        miss = oi <= mn || oi >= mx;
                        continue;
                    }
                    float t1 = (mn - oi) / di, t2 = (mx - oi) / di;
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > tNear)
                    {
                        tNear = t1;
                        float s = di > 0f ? -1f : 1f;
                        n = new Vector3(i == 0 ? s : 0f, i == 1 ? s : 0f, i == 2 ? s : 0f);
                    }
                    tFar = Math.Min(tFar, t2);
                }
                if (!miss && n.sqrMagnitude > 0f && !(tNear > tFar || tFar < 0f) && tNear >= minT && tNear <= max && tNear < best)
                {
                    best = tNear;
                    hit = new RaycastHit { point = o + d * tNear, normal = n, distance = tNear, collider = c };
                }
            }
            return best < float.PositiveInfinity;
        }

        private static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // A trigger pair: one side a trigger, one side moves (a CharacterController or a Rigidbody), boxes overlap.
        private static void UpdateTriggers()
        {
            List<Collider> cols = Colliders(c => true);
            List<Bounds> boxes = cols.ConvertAll(c => c.WorldBox());
            List<bool> moves = cols.ConvertAll(c => c is CharacterController || c.GetComponentInParent<Rigidbody>() != null);
            HashSet<(Collider a, Collider b)> now = new();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if ((cols[i].isTrigger || cols[j].isTrigger) && (moves[i] || moves[j]) && !SameRoot(cols[i], cols[j]) && boxes[i].Overlaps(boxes[j]))
                    {
                        now.Add((cols[i], cols[j]));
                    }
                }
            }
            var sends = triggerPairs.Where(p => !Has(now, p)).Select(p => (p, "OnTriggerExit"))
                .Concat(now.Select(p => (p, Has(triggerPairs, p) ? "OnTriggerStay" : "OnTriggerEnter"))).ToList();
            triggerPairs = now;
            // Unity's physics step comes before Update: what a script destroyed in this Update gets no more messages.
            foreach (((Collider a, Collider b), string message) in sends.Where(s => !Doomed(s.Item1.a) && !Doomed(s.Item1.b)))
            {
                Send(a, message, b);
                Send(b, message, a);
            }
        }

        private static bool Doomed(Component c) => Host.pendingDestroy.Contains(c.gameObject) || Host.pendingDestroy.Contains(c.transform.root.gameObject);

        // A pair is the same either way round.
        private static bool Has(HashSet<(Collider a, Collider b)> set, (Collider a, Collider b) p) => set.Contains(p) || set.Contains((p.b, p.a));

        private static void Send(Component self, string message, object arg)
        {
            if (self.gameObject != null)
            {
                self.gameObject.SendMessageToBehaviours(message, arg);
            }
        }

        // A particle is a ray that triggers do not stop; its hit arrives after distance / startSpeed, never in the emitting frame.
        internal static void Launch(ParticleSystem system, int count)
        {
            float speed = system.startSpeed;
            if (speed > 0f && Cast(system.transform.position, system.transform.forward.normalized, float.PositiveInfinity, -1, c => Solid(c, system), out RaycastHit hit))
            {
                for (int i = 0; i < count; i++)
                {
                    particles.Add((system, hit.collider.gameObject, Time.time + hit.distance / speed, Time.frameCount));
                }
            }
        }

        private static void DeliverParticles()
        {
            var due = particles.FindAll(p => Time.time >= p.due && Time.frameCount > p.frame);
            particles.RemoveAll(due.Contains);
            // A particle dies with its system (destroyed or switched off) and hits nothing that is gone.
            foreach (var p in due.Where(p => p.system != null && p.system.gameObject.activeInHierarchy && p.target != null))
            {
                Send(p.system, "OnParticleCollision", p.target);
            }
        }

        private static void StepBodies()
        {
            var bodies = Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList();
            // One body's OnCollisionEnter may destroy or hide another.
            foreach (Rigidbody rb in bodies.Where(rb => rb != null && rb.gameObject.activeInHierarchy))
            {
                Step(rb, Time.fixedDeltaTime);
            }
        }

        // The box of the body's own collider when enabled, else its position.
        private static Bounds BodyBox(Rigidbody rb)
        {
            Collider own = rb.GetComponent<Collider>();
            return own != null && own.enabled ? own.WorldBox() : new Bounds(rb.transform.position, Vector3.zero);
        }

        private static void Step(Rigidbody rb, float dt)
        {
            HashSet<Collider> resting = touching.GetValue(rb, _ => new(ReferenceEqualityComparer.Instance));
            List<Collider> solids = Colliders(c => Solid(c, rb));
            Vector3 motion = rb.velocity * dt;
            if (rb.useGravity)
            {
                rb.velocity = rb.velocity + Physics.gravity * dt;
            }
            float length = motion.magnitude;
            if (length > 1e-9f)
            {
                // Sweep against tunnelling: the center against boxes grown by the body's half size; a little below 0 is
                // touching, deeper means it started inside.
                Bounds body = BodyBox(rb);
                Vector3 dir = motion * (1f / length);
                if (!Nearest(solids, body.center, dir, length, -1e-4f, body.extents, out RaycastHit hit))
                {
                    rb.transform.position = rb.transform.position + motion;
                }
                else
                {
                    rb.transform.position = rb.transform.position + dir * Math.Max(0f, hit.distance);
                    rb.velocity = Vector3.zero;
                    if (resting.Add(hit.collider))
                    {
                        // The contact point: on the face hit, nearest the body's center.
                        Bounds box = hit.collider.WorldBox();
                        Vector3 lo = box.min, hi = box.max, n = hit.normal, c = box.Closest(BodyBox(rb).center);
                        Vector3 point = new Vector3(n.x > 0f ? hi.x : n.x < 0f ? lo.x : c.x, n.y > 0f ? hi.y : n.y < 0f ? lo.y : c.y, n.z > 0f ? hi.z : n.z < 0f ? lo.z : c.z);
                        Send(rb, "OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { point = point, normal = n } } });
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
