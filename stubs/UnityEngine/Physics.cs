// Stand-in for the Unity engine: colliders, rigidbodies, the character controller and ray casts against the
// colliders' world bounds. Plain: no forces are simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    /// <summary>
    /// Acceleration takes the value 1 here, the same as Impulse, so AddForce treats it as an
    /// impulse. In Unity, Acceleration is a separate mode that ignores mass.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class PhysicMaterial : Object { }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Vector3 LocalSize => Vector3.one;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        public Bounds bounds
        {
            get
            {
                // The box is only scaled, never rotated, so a turned collider keeps an
                // axis-aligned box of its local size. Unity's bounds enclose the rotated shape.
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalSize => size;
        internal override Vector3 LocalCenter => center;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalSize => Vector3.one * radius * 2f;
        internal override Vector3 LocalCenter => center;
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        /// <summary>
        /// The height always runs along Y and direction is ignored. Unity lays the capsule along X,
        /// Y or Z by direction 0, 1 or 2.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(radius * 2f, height, radius * 2f);
        internal override Vector3 LocalCenter => center;
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        internal override Vector3 LocalSize => sharedMesh?.bounds.size ?? Vector3.one;
        internal override Vector3 LocalCenter => sharedMesh?.bounds.center ?? Vector3.zero;
    }
    public class TerrainCollider : Collider { }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public void MovePosition(Vector3 p) => transform.position = p;
        /// <summary>
        /// Every mode divides by mass here, unlike Unity, where Acceleration and VelocityChange
        /// ignore mass.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += f / Math.Max(mass, 1e-3f) * (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? 1f : Time.fixedDeltaTime); }
    }

    public partial class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; } = true;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        internal override Vector3 LocalSize => new Vector3(radius * 2f, height, radius * 2f);
        internal override Vector3 LocalCenter => center;
        /// <summary>Moves the transform; grounded when the move goes down to or below y = 0 or onto a collider below.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 target = transform.position + motion;
            isGrounded = false;
            // Only a short downward ray is cast, so the controller passes through walls and
            // ceilings. Unity's Move stops at colliders on every side.
            if (motion.y <= 0f && Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out RaycastHit hit, 0.1f - motion.y + 0.01f) && hit.collider != this)
            {
                target.y = hit.point.y;
                isGrounded = true;
            }
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            transform.position = target;
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            return collisionFlags;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
        public Collider collider { get; set; }
        public Transform transform => gameObject?.transform;
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }
    public struct ContactPoint { public Vector3 point { get; set; } public Vector3 normal { get; set; } }
    public class ControllerColliderHit
    {
        public Vector3 point { get; set; }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider> Live(int mask, QueryTriggerInteraction q) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && (q != QueryTriggerInteraction.Ignore || !c.isTrigger));

        internal static bool RayBox(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = c.bounds;
            // As in Unity, a collider the ray starts inside is not hit.
            if (b.Contains(ray.origin)) return false;
            float tmin = 0f, tmax = maxDistance;
            Vector3 o = ray.origin, d = ray.direction, n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                float sign = -Math.Sign(d[i]);
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; n = Vector3.zero; n[i] = sign; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            hit = new RaycastHit { point = ray.GetPoint(tmin), normal = n, distance = tmin, collider = c };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live(layerMask, q))
                if (RayBox(c, ray, maxDistance, out RaycastHit h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask, q);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, dir), out hit, maxDistance, layerMask, q);
    }
}
