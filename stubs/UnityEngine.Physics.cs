// Stand-in for Unity's 3D physics (UnityEngine.Physics, colliders, Rigidbody, contacts), for running the game's scripts without Unity.
// Every shape is an axis-aligned box of half size Half grown by Radius: a BoxCollider has no radius, a SphereCollider
// or CapsuleCollider (by its radius) no size. Its centre is transform.position + transform.rotation * center.
// Each frame PhysicsRuntime.Frame moves non-kinematic Rigidbodies and NavMeshAgents, keeps the agents on their
// ground and out of solid static boxes, then sends contact messages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using UnityStandIn;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal virtual Vector3 Half
        {
            get { return Vector3.zero; }
        }

        internal virtual float Radius
        {
            get { return 0f; }
        }

        internal Vector3 Center
        {
            get { return transform.position + transform.rotation * center; }
        }

        internal bool IsLive
        {
            get { return this != null && enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>The Transform of the object hit: its Rigidbody's (here or in a parent) when it has one.</summary>
        internal Transform HitTransform
        {
            get
            {
                Rigidbody rb = GetComponentInParent<Rigidbody>();
                return rb != null ? rb.transform : transform;
            }
        }

        /// <summary>Distance from a point to the shape (0 inside it).</summary>
        internal float DistanceTo(Vector3 point)
        {
            return Mathf.Max(0f, Gap(point - Center, Half).magnitude - Radius);
        }

        /// <summary>How far an offset lies beyond a box of half size half, axis by axis.</summary>
        internal static Vector3 Gap(Vector3 d, Vector3 half)
        {
            return new Vector3(Mathf.Max(0f, Mathf.Abs(d.x) - half.x), Mathf.Max(0f, Mathf.Abs(d.y) - half.y), Mathf.Max(0f, Mathf.Abs(d.z) - half.z));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Radius
        {
            get { return radius; }
        }
    }

    /// <summary>A sphere of its radius.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override float Radius
        {
            get { return radius; }
        }
    }

    /// <summary>The object's rotation does not turn the box.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Half
        {
            get { return size * 0.5f; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
    }

    public class Collision
    {
        /// <summary>The other collider of the contact, and its HitTransform.</summary>
        public readonly Collider collider;
        public readonly Transform transform;

        internal Collision(Collider other)
        {
            collider = other;
            transform = other.HitTransform;
        }
    }

    public struct RaycastHit
    {
        public readonly Transform transform;

        internal RaycastHit(Collider collider)
        {
            transform = collider.HitTransform;
        }
    }

    public struct Ray
    {
        public readonly Vector3 origin;
        public readonly Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    /// <summary>Queries see every enabled collider on an object active in hierarchy, triggers included.</summary>
    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> Ignored = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return PhysicsRuntime.Live().Where(c => c.DistanceTo(position) <= radius).ToArray();
        }

        /// <summary>Every collider a sphere touches while moved from origin along direction for maxDistance.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            Vector3 dir = direction.normalized;
            return PhysicsRuntime.Live().Where(c => Nearest(c, origin, dir, maxDistance) <= radius).Select(c => new RaycastHit(c)).ToArray();
        }

        /// <summary>The nearest collider the ray enters within maxDistance; one holding the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in PhysicsRuntime.Live())
            {
                float t = c.DistanceTo(ray.origin) > 0f ? Entry(c, ray.origin - c.Center, ray.direction) : -1f;
                if (t >= 0f && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit(c);
                }
            }
            return best < float.MaxValue;
        }

        /// <summary>Stops contacts between two colliders; a contact they are in ends without an exit message.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            Ignored.Add(PhysicsRuntime.Pair(collider1, collider2));
        }

        /// <summary>Least distance from the collider to a segment: DistanceTo is convex along it (ternary search).</summary>
        static float Nearest(Collider c, Vector3 origin, Vector3 dir, float length)
        {
            float lo = 0f;
            float hi = length;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f;
                float m2 = hi - (hi - lo) / 3f;
                if (c.DistanceTo(origin + dir * m1) <= c.DistanceTo(origin + dir * m2))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            return c.DistanceTo(origin + dir * lo);
        }

        /// <summary>Distance along a unit direction at which a ray from m (relative to the centre) enters the shape, or -1.</summary>
        static float Entry(Collider c, Vector3 m, Vector3 d)
        {
            if (c.Radius > 0f)
            {
                float b = Vector3.Dot(m, d);
                float disc = b * b - Vector3.Dot(m, m) + c.Radius * c.Radius;
                return b > 0f || disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
            }
            Vector3 h = c.Half;
            float near = 0f;
            float far = float.MaxValue;
            return Slab(m.x, d.x, h.x, ref near, ref far) && Slab(m.y, d.y, h.y, ref near, ref far) && Slab(m.z, d.z, h.z, ref near, ref far) ? near : -1f;
        }

        /// <summary>Narrows [near, far] to where the ray lies within one axis of the box; false when it never does.</summary>
        static bool Slab(float m, float d, float h, ref float near, ref float far)
        {
            if (d == 0f)
            {
                return Mathf.Abs(m) <= h;
            }
            float t1 = (-h - m) / d;
            float t2 = (h - m) / d;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }
    }

    /// <summary>
    /// Frame is called by the core after Start and before Update. A contact whose collider is destroyed, disabled
    /// or on an inactive object ends silently, as in the engine; OnTriggerExit is sent when the two stop overlapping.
    /// </summary>
    internal static class PhysicsRuntime
    {
        static List<(Collider, Collider)> _contacts = new List<(Collider, Collider)>();

        internal static List<Collider> Live()
        {
            return Engine.Components<Collider>().Where(c => c.IsLive).ToList();
        }

        internal static (Collider, Collider) Pair(Collider a, Collider b)
        {
            return a.GetInstanceID() <= b.GetInstanceID() ? (a, b) : (b, a);
        }

        internal static void Frame(float dt)
        {
            foreach (Rigidbody rb in Engine.Components<Rigidbody>())
            {
                if (!rb.isKinematic && rb.gameObject.activeInHierarchy && rb.velocity != Vector3.zero)
                {
                    rb.transform.position = rb.transform.position + rb.velocity * dt;
                }
            }
            foreach (NavMeshAgent agent in Engine.Components<NavMeshAgent>())
            {
                Rigidbody rb = agent.GetComponent<Rigidbody>();
                if (agent.isActiveAndEnabled && (rb == null || rb.isKinematic))
                {
                    agent.Simulate(dt);
                }
            }
            List<Collider> live = Live();
            List<BoxCollider> walls = live.OfType<BoxCollider>().Where(b => !b.isTrigger && b.GetComponentInParent<Rigidbody>() == null).ToList();
            foreach (NavMeshAgent agent in Engine.Components<NavMeshAgent>())
            {
                if (agent.isActiveAndEnabled)
                {
                    agent.StayOnMesh(walls);
                }
            }
            Contacts(live);
        }

        static bool Overlap(Collider a, Collider b)
        {
            return Collider.Gap(a.Center - b.Center, a.Half + b.Half).magnitude <= a.Radius + b.Radius;
        }

        static void Contacts(List<Collider> live)
        {
            Physics.Ignored.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    (Collider, Collider) pair = Pair(live[i], live[j]);
                    if (live[i].transform.root != live[j].transform.root && Overlap(live[i], live[j]) && !Physics.Ignored.Contains(pair))
                    {
                        now.Add(pair);
                    }
                }
            }
            List<(Collider, Collider)> before = _contacts;
            List<(Collider, Collider)> exits = before.Where(p => !now.Contains(p) && p.Item1.IsLive && p.Item2.IsLive
                && !Physics.Ignored.Contains(p) && p.Item1.transform.root != p.Item2.transform.root).ToList();
            _contacts = now;

            foreach ((Collider a, Collider b) in exits)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !before.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", new Collision(b));
                    Send(b, "OnCollisionEnter", new Collision(a));
                }
            }
        }

        /// <summary>To the collider's own object, and to its Rigidbody's object when that is another one.</summary>
        static void Send(Collider self, string message, object argument)
        {
            GameObject own = self.gameObject;
            GameObject body = self.HitTransform.gameObject;
            own.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != own)
            {
                body.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
