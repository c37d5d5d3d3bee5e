// a plain stand-in for Unity's physics: box colliders, rays, rigidbodies pushed out of solid colliders,
// and trigger messages; no real physics engine
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders act as world-aligned boxes. Physics.Step moves rigidbodies, separates them from
    /// solid boxes and sends trigger messages. The ray and sphere queries test those same boxes.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        protected abstract Vector3 Size { get; }

        // the box in world space that holds the transformed local box
        public Bounds bounds
        {
            get
            {
                Vector3 extents = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = Vector3.zero;
                    axis[i] = Size[i] / 2;
                    Vector3 w = transform.TransformVector(axis);
                    extents += new Vector3(Mathf.Abs(w.x), Mathf.Abs(w.y), Mathf.Abs(w.z));
                }
                return new Bounds(transform.TransformPoint(center), extents * 2);
            }
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => enabled && !IsDead && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 Size => size;
    }

    // a capsule is its box
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        protected override Vector3 Size => new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius);
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1, drag;
        public bool useGravity = true, detectCollisions = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Unity applies forces during the next physics step; here the velocity changes at
            // once.
            if (mode == ForceMode.Force) force = force / mass * Time.fixedDeltaTime;
            else if (mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
            else if (mode == ForceMode.Impulse) force /= mass;
            velocity += force;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        static bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        static IEnumerable<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.Live);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(origin, direction, out _, maxDistance, layerMask);

        // nearest collider in the mask along the ray, triggers included; not one the ray starts inside
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Tests the world-aligned bounds, so a rotated collider can be hit where Unity,
                // using its real shape, would miss.
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = 0;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-8f) { miss = origin[i] <= b.min[i] || origin[i] >= b.max[i]; continue; }
                    float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; axis = i; }
                    far = Mathf.Min(far, t2);
                }
                if (miss || near > far || near <= 1e-5f || near > best) continue;
                best = near;
                Vector3 normal = Vector3.zero;
                normal[axis] = dir[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                if ((closest - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        static bool Collide(Collider a, Collider b) => !ignored[a.gameObject.layer, b.gameObject.layer];

        // integrates rigidbodies, pushes them out of solid colliders, then sends trigger messages
        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders().ToList();
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity *= Mathf.Max(0, 1 - rb.drag * dt);
                rb.transform.position += rb.velocity * dt;
                if (!rb.detectCollisions) continue;
                foreach (Collider own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == rb))
                    foreach (Collider other in colliders)
                    {
                        if (other.isTrigger || other.attachedRigidbody == rb || !Collide(own, other)) continue;
                        Bounds a = own.bounds, b = other.bounds;
                        if (!a.Intersects(b)) continue;
                        // push out along the axis of least overlap
                        Vector3 push = Vector3.zero;
                        float least = float.PositiveInfinity;
                        for (int i = 0; i < 3; i++)
                        {
                            float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                            if (up < least) { least = up; push = Vector3.zero; push[i] = up; }
                            if (down < least) { least = down; push = Vector3.zero; push[i] = -down; }
                        }
                        // Bodies are only moved apart, with none of Unity's rotation, friction or
                        // bounce.
                        rb.transform.position += push;
                        for (int i = 0; i < 3; i++)
                            if (push[i] != 0 && rb.velocity[i] * push[i] < 0) { Vector3 v = rb.velocity; v[i] = 0; rb.velocity = v; }
                    }
            }

            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
                foreach (Collider other in colliders)
                {
                    Rigidbody r1 = trigger.attachedRigidbody, r2 = other.attachedRigidbody;
                    if (other == trigger || other.gameObject == trigger.gameObject || !Collide(trigger, other)) continue;
                    if ((r1 == null || !r1.detectCollisions) && (r2 == null || !r2.detectCollisions)) continue;
                    if (r1 != null && r1 == r2) continue;
                    if (now.Contains((other, trigger)) || !trigger.bounds.Intersects(other.bounds)) continue;
                    now.Add((trigger, other));
                }
            // Only enter and stay are sent; Unity also sends OnTriggerExit, and this stub sends no
            // collision messages.
            foreach (var (a, b) in now)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                if (a) a.SendMessage(message, b);
                if (b) b.SendMessage(message, a);
            }
            touching = now;
        }
    }
}
