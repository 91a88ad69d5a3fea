// Stand-in for Unity's engine: physics queries over enabled BoxColliders as axis-aligned boxes (no simulation),
// and the physics components as kept values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal Bounds worldBounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }

        /// <summary>
        /// Both force methods have empty bodies here, so nothing moves; in Unity they change the
        /// body's velocity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddExplosionForce(float force, Vector3 position, float radius) { }
        /// <summary>
        /// Sets the position at once, whereas Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        static IEnumerable<BoxCollider> Colliders(int mask) => Engine.components.OfType<BoxCollider>()
            .Where(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy && (mask & 1 << c.gameObject.layer) != 0).ToArray();

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            bool found = false;
            foreach (BoxCollider c in Colliders(layerMask))
            {
                if (Intersect(ray, c.worldBounds, out float distance, out Vector3 normal) && distance <= maxDistance && (!found || distance < hit.distance))
                {
                    hit = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = c };
                    found = true;
                }
            }
            return found;
        }

        static bool Intersect(Ray ray, Bounds b, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    float[] n = new float[3];
                    n[i] = d[i] > 0 ? -1 : 1;
                    normal = new Vector3(n[0], n[1], n[2]);
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }

        /// <summary>
        /// The orientation is ignored and the box stays axis-aligned, whereas Unity rotates it.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask)
        {
            Bounds box = new Bounds(center, halfExtents * 2);
            return Colliders(layermask).Any(c => Overlap(box, c.worldBounds));
        }

        /// <summary>
        /// The orientation is ignored, and hits carry no distance or normal, whereas Unity fills
        /// both. The sweep is tested as one box that covers both start and end, so a diagonal cast
        /// can report colliders that lie off its path.
        /// </summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layermask)
        {
            if (direction == Vector3.zero) return new RaycastHit[0]; // a cast needs a direction, as in Unity
            Bounds box = new Bounds(center, halfExtents * 2);
            box.Encapsulate(new Bounds(center + direction.normalized * maxDistance, halfExtents * 2));
            return Colliders(layermask).Where(c => Overlap(box, c.worldBounds))
                .Select(c => new RaycastHit { point = Vector3.Max(c.worldBounds.min, Vector3.Min(c.worldBounds.max, center)), collider = c }).ToArray();
        }

        static bool Overlap(Bounds a, Bounds b) => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
    }
}
