// Stand-in for Unity's 3D physics (UnityEngine.Physics, colliders, Rigidbody, contacts), for running the game's scripts without Unity.
// Shapes are spheres (SphereCollider, and CapsuleCollider by its radius) or axis-aligned boxes (BoxCollider);
// the centre of a shape is transform.position + transform.rotation * center, scale is ignored.
// Each frame PhysicsRuntime.Frame moves non-kinematic Rigidbodies and NavMeshAgents, then sends contact messages.
using System;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityStandIn;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent, as the engine attaches it.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>Live, enabled and on an object active in hierarchy.</summary>
        internal bool IsLive
        {
            get { return this != null && enabled && gameObject.activeInHierarchy; }
        }

        internal Vector3 WorldCenter(Vector3 localCenter)
        {
            return transform.position + transform.rotation * localCenter;
        }

        /// <summary>Distance from a point to the shape (0 inside it).</summary>
        internal abstract float DistanceTo(Vector3 point);

        /// <summary>The point of the shape nearest to a point (the point itself when inside).</summary>
        internal abstract Vector3 ClosestPoint(Vector3 point);

        /// <summary>Distance along a ray of unit direction where it first enters the shape, or -1.</summary>
        internal abstract float RayEntry(Vector3 origin, Vector3 direction);

        /// <summary>Bounding sphere radius around the shape's centre, for quick rejection.</summary>
        internal abstract float BoundingRadius { get; }

        internal abstract Vector3 Center { get; }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override Vector3 Center
        {
            get { return WorldCenter(center); }
        }

        internal float Radius
        {
            get { return radius; }
        }

        internal override float BoundingRadius
        {
            get { return radius; }
        }

        internal override float DistanceTo(Vector3 point)
        {
            return Mathf.Max(0f, Vector3.Distance(point, Center) - radius);
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 c = Center;
            Vector3 d = point - c;
            if (d.magnitude <= radius)
            {
                return point;
            }
            return c + d.normalized * radius;
        }

        internal override float RayEntry(Vector3 origin, Vector3 direction)
        {
            return PhysicsShapes.RaySphere(origin, direction, Center, radius);
        }
    }

    /// <summary>Treated as a sphere of its radius; height is kept for the callers only.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;

        internal override Vector3 Center
        {
            get { return WorldCenter(center); }
        }

        internal override float BoundingRadius
        {
            get { return radius; }
        }

        internal override float DistanceTo(Vector3 point)
        {
            return Mathf.Max(0f, Vector3.Distance(point, Center) - radius);
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 c = Center;
            Vector3 d = point - c;
            if (d.magnitude <= radius)
            {
                return point;
            }
            return c + d.normalized * radius;
        }

        internal override float RayEntry(Vector3 origin, Vector3 direction)
        {
            return PhysicsShapes.RaySphere(origin, direction, Center, radius);
        }
    }

    /// <summary>An axis-aligned box of size around its centre (the object's rotation does not turn it).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override Vector3 Center
        {
            get { return WorldCenter(center); }
        }

        internal Vector3 Min
        {
            get { return Center - Half; }
        }

        internal Vector3 Max
        {
            get { return Center + Half; }
        }

        private Vector3 Half
        {
            get { return new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f; }
        }

        internal override float BoundingRadius
        {
            get { return Half.magnitude; }
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 min = Min;
            Vector3 max = Max;
            return new Vector3(
                Mathf.Clamp(point.x, min.x, max.x),
                Mathf.Clamp(point.y, min.y, max.y),
                Mathf.Clamp(point.z, min.z, max.z));
        }

        internal override float DistanceTo(Vector3 point)
        {
            return Vector3.Distance(point, ClosestPoint(point));
        }

        internal override float RayEntry(Vector3 origin, Vector3 direction)
        {
            return PhysicsShapes.RayBox(origin, direction, Min, Max);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        /// <summary>Kept for the callers; there is no gravity in the stand-in.</summary>
        public bool useGravity = true;
    }

    public class Collision
    {
        private readonly Collider _collider;

        internal Collision(Collider other)
        {
            _collider = other;
        }

        /// <summary>The other collider of the contact.</summary>
        public Collider collider
        {
            get { return _collider; }
        }

        /// <summary>The other collider's attached Rigidbody, or null.</summary>
        public Rigidbody rigidbody
        {
            get { return _collider.attachedRigidbody; }
        }

        /// <summary>The Transform of the object hit: its Rigidbody's when it has one, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : _collider.transform;
            }
        }

        public GameObject gameObject
        {
            get { return transform.gameObject; }
        }
    }

    public struct RaycastHit
    {
        private Collider _collider;
        private Vector3 _point;
        private float _distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            _collider = collider;
            _point = point;
            _distance = distance;
        }

        public Collider collider
        {
            get { return _collider; }
        }

        /// <summary>The Transform of the Rigidbody the collider is attached to, else of the collider.</summary>
        public Transform transform
        {
            get
            {
                if (_collider == null)
                {
                    return null;
                }
                Rigidbody rb = _collider.attachedRigidbody;
                return rb != null ? rb.transform : _collider.transform;
            }
        }

        public Vector3 point
        {
            get { return _point; }
        }

        public float distance
        {
            get { return _distance; }
        }
    }

    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
        }

        /// <summary>Always of unit length (or zero).</summary>
        public Vector3 direction
        {
            get { return _direction; }
        }

        public Vector3 GetPoint(float distance)
        {
            return _origin + _direction * distance;
        }
    }

    /// <summary>
    /// Queries see every enabled collider on an object active in hierarchy, triggers included.
    /// </summary>
    public static class Physics
    {
        internal static readonly HashSet<ColliderPair> Ignored = new HashSet<ColliderPair>();

        /// <summary>Colliders overlapping the sphere, in the engine's object order.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in PhysicsRuntime.LiveColliders())
            {
                if (c.DistanceTo(position) <= radius)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Sweeps a sphere from origin along direction (normalised; a zero direction makes it an overlap test)
        /// for maxDistance. Colliders overlapping at the start are hit at distance 0 with point = origin.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            Vector3 dir = direction.normalized;
            if (float.IsInfinity(maxDistance) || maxDistance > 1e6f)
            {
                maxDistance = 1e6f;
            }
            List<RaycastHit> result = new List<RaycastHit>();
            foreach (Collider c in PhysicsRuntime.LiveColliders())
            {
                float startDistance = c.DistanceTo(origin);
                if (startDistance <= radius)
                {
                    result.Add(new RaycastHit(c, origin, 0f));
                    continue;
                }
                if (dir == Vector3.zero || startDistance > radius + maxDistance)
                {
                    continue;
                }
                float t = PhysicsShapes.FirstContact(c, origin, dir, radius, maxDistance);
                if (t >= 0f)
                {
                    Vector3 centre = origin + dir * t;
                    result.Add(new RaycastHit(c, c.ClosestPoint(centre), t));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Nearest collider along the ray within maxDistance. A collider that contains the ray's origin is
        /// not hit (as in the engine), so a ray cast from a character's own position skips that character.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = ray.direction;
            if (dir == Vector3.zero)
            {
                return false;
            }
            float best = float.MaxValue;
            Collider bestCollider = null;
            foreach (Collider c in PhysicsRuntime.LiveColliders())
            {
                if (c.DistanceTo(ray.origin) <= 0f)
                {
                    continue;
                }
                float t = c.RayEntry(ray.origin, dir);
                if (t >= 0f && t <= maxDistance && t < best)
                {
                    best = t;
                    bestCollider = c;
                }
            }
            if (bestCollider == null)
            {
                return false;
            }
            hitInfo = new RaycastHit(bestCollider, ray.GetPoint(best), best);
            return true;
        }

        /// <summary>
        /// Stops (or restores) contacts between two colliders. A contact they are in ends without an exit message.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            ColliderPair pair = new ColliderPair(collider1, collider2);
            if (ignore)
            {
                Ignored.Add(pair);
            }
            else
            {
                Ignored.Remove(pair);
            }
        }
    }

    /// <summary>An unordered pair of colliders (the one with the smaller id first).</summary>
    internal struct ColliderPair : IEquatable<ColliderPair>
    {
        public readonly Collider A;
        public readonly Collider B;

        public ColliderPair(Collider a, Collider b)
        {
            if (a.GetInstanceID() <= b.GetInstanceID())
            {
                A = a;
                B = b;
            }
            else
            {
                A = b;
                B = a;
            }
        }

        public bool Equals(ColliderPair other)
        {
            return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B);
        }

        public override bool Equals(object obj)
        {
            return obj is ColliderPair && Equals((ColliderPair)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(A.GetInstanceID(), B.GetInstanceID());
        }
    }

    internal static class PhysicsShapes
    {
        /// <summary>Entry distance of a ray (unit direction) into a sphere, -1 when it misses or points away.</summary>
        internal static float RaySphere(Vector3 origin, Vector3 dir, Vector3 centre, float radius)
        {
            Vector3 m = origin - centre;
            float b = Vector3.Dot(m, dir);
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c <= 0f)
            {
                return 0f;
            }
            if (b > 0f)
            {
                return -1f;
            }
            float disc = b * b - c;
            if (disc < 0f)
            {
                return -1f;
            }
            return -b - Mathf.Sqrt(disc);
        }

        /// <summary>Entry distance of a ray (unit direction) into an axis-aligned box (slab test), or -1.</summary>
        internal static float RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max)
        {
            float tMin = 0f;
            float tMax = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return -1f;
                }
            }
            return tMin;
        }

        /// <summary>
        /// First distance t in [0, maxDistance] at which a sphere of radius moved from origin along dir touches
        /// the collider, or -1. The distance from a moving point to a convex shape is convex in t, so the
        /// minimum is found by ternary search and the first touch by bisection before it.
        /// </summary>
        internal static float FirstContact(Collider c, Vector3 origin, Vector3 dir, float radius, float maxDistance)
        {
            SphereCollider sphere = c as SphereCollider;
            CapsuleCollider capsule = c as CapsuleCollider;
            if (sphere != null || capsule != null)
            {
                float r = sphere != null ? sphere.radius : capsule.radius;
                float t = RaySphere(origin, dir, c.Center, r + radius);
                return t >= 0f && t <= maxDistance ? t : -1f;
            }
            float lo = 0f;
            float hi = maxDistance;
            for (int i = 0; i < 60; i++)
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
            float tBest = (lo + hi) * 0.5f;
            if (c.DistanceTo(origin + dir * tBest) > radius)
            {
                return -1f;
            }
            float a = 0f;
            float b = tBest;
            for (int i = 0; i < 40; i++)
            {
                float m = (a + b) * 0.5f;
                if (c.DistanceTo(origin + dir * m) <= radius)
                {
                    b = m;
                }
                else
                {
                    a = m;
                }
            }
            return b;
        }

        internal static bool Overlap(Collider a, Collider b)
        {
            BoxCollider boxA = a as BoxCollider;
            BoxCollider boxB = b as BoxCollider;
            if (boxA != null && boxB != null)
            {
                Vector3 minA = boxA.Min;
                Vector3 maxA = boxA.Max;
                Vector3 minB = boxB.Min;
                Vector3 maxB = boxB.Max;
                return minA.x <= maxB.x && maxA.x >= minB.x
                    && minA.y <= maxB.y && maxA.y >= minB.y
                    && minA.z <= maxB.z && maxA.z >= minB.z;
            }
            if (boxA != null)
            {
                return boxA.DistanceTo(b.Center) <= b.BoundingRadius;
            }
            if (boxB != null)
            {
                return boxB.DistanceTo(a.Center) <= a.BoundingRadius;
            }
            return Vector3.Distance(a.Center, b.Center) <= a.BoundingRadius + b.BoundingRadius;
        }
    }

    /// <summary>
    /// Called by the core once per frame, after Start and before Update. Moves bodies, then sends contact
    /// messages. A contact whose collider is destroyed, disabled or on an inactive object ends silently
    /// (no exit message), as in the engine; OnTriggerExit is sent only when the two stop overlapping.
    /// </summary>
    internal static class PhysicsRuntime
    {
        private static readonly List<ColliderPair> _contacts = new List<ColliderPair>();

        internal static IEnumerable<Collider> LiveColliders()
        {
            foreach (Collider c in Engine.Components<Collider>())
            {
                if (c.IsLive)
                {
                    yield return c;
                }
            }
        }

        internal static void Frame(float dt)
        {
            dt = Time.deltaTime;
            MoveBodies(dt);
            MoveAgents(dt);
            Contacts();
        }

        private static void MoveBodies(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>(Engine.Components<Rigidbody>());
            foreach (Rigidbody rb in bodies)
            {
                if (rb == null || rb.isKinematic || !rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Transform t = rb.transform;
                if (rb.velocity != Vector3.zero)
                {
                    t.position = t.position + rb.velocity * dt;
                }
                if (rb.angularVelocity != Vector3.zero)
                {
                    Vector3 w = rb.angularVelocity;
                    float angle = w.magnitude * Mathf.Rad2Deg * dt;
                    t.rotation = Quaternion.AngleAxis(angle, w) * t.rotation;
                }
            }
        }

        private static void MoveAgents(float dt)
        {
            List<NavMeshAgent> agents = new List<NavMeshAgent>(Engine.Components<NavMeshAgent>());
            foreach (NavMeshAgent agent in agents)
            {
                if (agent == null || !agent.isActiveAndEnabled)
                {
                    continue;
                }
                Rigidbody rb = agent.GetComponent<Rigidbody>();
                if (rb != null && !rb.isKinematic)
                {
                    continue;
                }
                agent.Simulate(dt);
            }
        }

        private static void Contacts()
        {
            List<Collider> live = new List<Collider>(LiveColliders());
            Physics.Ignored.RemoveWhere(p => p.A == null || p.B == null);

            HashSet<ColliderPair> now = new HashSet<ColliderPair>();
            List<ColliderPair> nowOrdered = new List<ColliderPair>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider a = live[i];
                Transform rootA = a.transform.root;
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider b = live[j];
                    if (b.transform.root == rootA)
                    {
                        continue;
                    }
                    if (!PhysicsShapes.Overlap(a, b))
                    {
                        continue;
                    }
                    ColliderPair pair = new ColliderPair(a, b);
                    if (Physics.Ignored.Contains(pair))
                    {
                        continue;
                    }
                    if (now.Add(pair))
                    {
                        nowOrdered.Add(pair);
                    }
                }
            }

            List<ColliderPair> exits = new List<ColliderPair>();
            HashSet<ColliderPair> before = new HashSet<ColliderPair>(_contacts);
            foreach (ColliderPair pair in _contacts)
            {
                if (now.Contains(pair))
                {
                    continue;
                }
                // Destroyed, disabled, inactive or ignored: the contact ends silently.
                if (!pair.A.IsLive || !pair.B.IsLive || Physics.Ignored.Contains(pair))
                {
                    continue;
                }
                if (pair.A.transform.root == pair.B.transform.root)
                {
                    continue;
                }
                exits.Add(pair);
            }

            _contacts.Clear();
            _contacts.AddRange(nowOrdered);

            foreach (ColliderPair pair in exits)
            {
                if (pair.A.isTrigger || pair.B.isTrigger)
                {
                    SendTrigger(pair.A, pair.B, "OnTriggerExit");
                    SendTrigger(pair.B, pair.A, "OnTriggerExit");
                }
            }

            foreach (ColliderPair pair in nowOrdered)
            {
                if (before.Contains(pair))
                {
                    continue;
                }
                if (pair.A.isTrigger || pair.B.isTrigger)
                {
                    SendTrigger(pair.A, pair.B, "OnTriggerEnter");
                    SendTrigger(pair.B, pair.A, "OnTriggerEnter");
                }
                else
                {
                    SendCollision(pair.A, pair.B);
                    SendCollision(pair.B, pair.A);
                }
            }
        }

        /// <summary>Sends to the collider's own object, and to its Rigidbody's object when that is another one.</summary>
        private static void SendTrigger(Collider self, Collider other, string message)
        {
            if (self == null || other == null)
            {
                return;
            }
            foreach (GameObject target in Receivers(self))
            {
                target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static void SendCollision(Collider self, Collider other)
        {
            if (self == null || other == null)
            {
                return;
            }
            Collision collision = new Collision(other);
            foreach (GameObject target in Receivers(self))
            {
                target.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static List<GameObject> Receivers(Collider self)
        {
            List<GameObject> result = new List<GameObject>();
            GameObject own = self.gameObject;
            result.Add(own);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != own)
            {
                result.Add(rb.gameObject);
            }
            return result;
        }
    }
}
