// Stand-in for Unity's physics (not the real UnityEngine): queries against axis-aligned boxes; no rotation, no QueryTriggerInteraction (triggers are always hit).
using System;

namespace UnityEngine
{
    /// <summary>A set of layers: the mask contains layer L when (value &amp; (1 &lt;&lt; L)) != 0.</summary>
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        internal static bool Contains(int mask, int layer)
        {
            return layer >= 0 && layer < 32 && (mask & (1 << layer)) != 0;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>True when the sphere touches a collider (trigger or solid) on a layer in the mask.</summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in PhysicsWorld.Colliders())
            {
                if (!LayerMask.Contains(layerMask, c.gameObject.layer))
                {
                    continue;
                }
                Bounds b = c.WorldBox();
                Vector3 lo = b.min, hi = b.max;
                float dx = position.x - Math.Clamp(position.x, lo.x, hi.x);
                float dy = position.y - Math.Clamp(position.y, lo.y, hi.y);
                float dz = position.z - Math.Clamp(position.z, lo.z, hi.z);
                if (dx * dx + dy * dy + dz * dz <= radius * radius)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The nearest collider (trigger or solid) on a layer in the mask along the ray, within
        /// maxDistance. A collider whose box holds the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (direction.magnitude < 1e-9f)
            {
                return false;
            }
            return PhysicsWorld.Cast(origin, direction.normalized, maxDistance, layerMask, null, out hitInfo);
        }
    }
}
