// Stand-in for the engine's physics: colliders as world boxes (spheres as spheres), queries against them,
// a character controller and rigidbodies that stop on the top of solid ground, trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { Ignore, Collide }

    public class PhysicMaterial : Object { }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { LocalBox(out Vector3 c, out Vector3 s); return Physics.WorldBox(transform, c, s); } }

        internal abstract void LocalBox(out Vector3 center, out Vector3 size);
        internal virtual bool Sphere(out Vector3 center, out float radius) { center = Vector3.zero; radius = 0f; return false; }

        internal static Vector3 CapsuleSize(int direction, float height, float radius)
        {
            float l = Mathf.Max(height, 2f * radius), d = 2f * radius;
            return new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = Vector3.one * (2f * radius); }

        internal override bool Sphere(out Vector3 c, out float r)
        {
            Vector3 l = transform.lossyScale;
            c = transform.position;
            r = radius * Mathf.Max(Mathf.Abs(l.x), Mathf.Max(Mathf.Abs(l.y), Mathf.Abs(l.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public int direction = 1;
        public float height = 2f, radius = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = CapsuleSize(direction, height, radius); }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f, radius = 0.5f;
        public bool detectCollisions = true;
        public bool isGrounded { get; private set; }

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = CapsuleSize(1, height, radius); }

        public void Move(Vector3 motion)
        {
            Bounds before = bounds;
            // Only a landing on top of ground is resolved here. Walls and ceilings are passed
            // straight through, where the engine stops the controller and slides it along them.
            transform.position += motion;
            Collider ground = Physics.Land(before, motion, this, Physics.Live(), out float top);
            isGrounded = ground != null;
            if (isGrounded) transform.position += Vector3.up * (top - (before.min.y + motion.y));
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool isKinematic, useGravity = true, detectCollisions = true;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // The mass is 1, so an impulse and a velocity change are the same.
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += force; }
        // A continuous force, applied over one fixed step.
        public void AddForce(Vector3 force) { AddForce(force * Time.fixedDeltaTime, ForceMode.VelocityChange); }
        /// <summary>
        /// The torque is added to the angular velocity as it is. The engine divides it by the
        /// body's inertia tensor first.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += torque; }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
        /// <summary>
        /// The transform moves at once. The engine applies MovePosition during the next physics
        /// step instead.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }

        internal void Step(float dt, List<Collider> live)
        {
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= 1f / (1f + drag * dt);
            angularVelocity *= 1f / (1f + angularDrag * dt);
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;

            Collider own = null;
            Bounds before = default(Bounds);
            foreach (Collider c in live)
                if (!c.isTrigger && c.attachedRigidbody == this)
                {
                    if (own == null) { own = c; before = c.bounds; }
                    else before.Encapsulate(c.bounds);
                }
            Vector3 motion = velocity * dt;
            // Only a landing on the top of a solid collider is resolved below. Sideways or upward
            // motion passes through other colliders, where the engine would push the bodies apart.
            transform.position += motion;
            if (own == null || !detectCollisions) { Physics.resting.RemoveWhere(p => p.Item1 == this); return; }
            Collider ground = Physics.Land(before, motion, this, live, out float top);
            Physics.resting.RemoveWhere(p => p.Item1 == this && p.Item2 != ground);
            if (ground == null) return;
            Vector3 impact = velocity;
            transform.position += Vector3.up * (top - (before.min.y + motion.y));
            velocity.y = 0f;
            // Only OnCollisionEnter is sent, once per landing on a given collider. The engine also
            // sends OnCollisionStay while the bodies touch and OnCollisionExit when they part.
            if (!Physics.resting.Add((this, ground))) return;
            Vector3 point = new Vector3(before.center.x + motion.x, top, before.center.z + motion.z);
            GameObject mine = gameObject, other = ground.gameObject;
            mine.SendMessage("OnCollisionEnter", new Collision(impact, new ContactPoint(point, Vector3.up, ground)));
            if (other) other.SendMessage("OnCollisionEnter", new Collision(impact, new ContactPoint(point, Vector3.up, own)));
        }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider c, float d, Vector3 p, Vector3 n) { collider = c; distance = d; point = p; normal = n; }

        public Collider collider { get; }
        public float distance { get; }
        public Vector3 normal { get; }
        public Vector3 point { get; }

        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal, Collider otherCollider) { this.point = point; this.normal = normal; this.otherCollider = otherCollider; }

        public Vector3 normal { get; }
        public Vector3 point { get; }
        public Collider otherCollider { get; }
    }

    public class Collision
    {
        public Collision(Vector3 relativeVelocity, params ContactPoint[] contacts) { this.relativeVelocity = relativeVelocity; this.contacts = contacts; }

        public ContactPoint[] contacts { get; }
        public Vector3 relativeVelocity { get; }
    }

    public static class Physics
    {
        static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity = DefaultGravity;

        // Trigger pairs (trigger, other) that overlapped at the last fixed step.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        // Bodies resting on a collider, so that a landing sends OnCollisionEnter once.
        internal static readonly HashSet<(Rigidbody, Collider)> resting = new HashSet<(Rigidbody, Collider)>();

        internal static void Reset()
        {
            gravity = DefaultGravity;
            touching.Clear();
            resting.Clear();
        }

        // Queries

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            // The default mask of -1 includes layer 2. The engine's default raycast mask leaves
            // out the Ignore Raycast layer.
            return Nearest(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.Collide, false).Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            return Nearest(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        // Shapes already overlapping the sphere at the start come back with distance 0 and point zero.
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            List<RaycastHit> hits = Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, true);
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Overlap(position, radius, layerMask, QueryTriggerInteraction.Collide).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = -1,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            return Fill(Overlap(position, radius, layerMask, queryTriggerInteraction), results);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Overlap(position, radius, layerMask, queryTriggerInteraction).Count > 0;
        }

        // The capsule is taken as its axis-aligned box.
        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask)
        {
            Vector3 r = Vector3.one * radius;
            Bounds box = new Bounds(point0, Vector3.zero);
            box.Encapsulate(point1);
            box.SetMinMax(box.min - r, box.max + r);
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, QueryTriggerInteraction.Collide))
                if (Overlaps(box, c.bounds)) found.Add(c);
            return Fill(found, results);
        }

        // Boxes placed at the given positions (rotations ignored); the direction moves A out of B along
        // the axis of least overlap.
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA,
            Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero;
            distance = 0f;
            Bounds a = colliderA.bounds, b = colliderB.bounds;
            a.center += positionA - colliderA.transform.position;
            b.center += positionB - colliderB.transform.position;
            for (int i = 0; i < 3; i++)
            {
                float depth = Mathf.Min(a.max[i], b.max[i]) - Mathf.Max(a.min[i], b.min[i]);
                if (depth <= 0f) { direction = Vector3.zero; distance = 0f; return false; }
                if (i == 0 || depth < distance)
                {
                    distance = depth;
                    direction = Vector3.zero;
                    direction[i] = a.center[i] >= b.center[i] ? 1f : -1f;
                }
            }
            return true;
        }

        // World bounds and shared tests

        internal static Bounds WorldBox(Transform t, Vector3 c, Vector3 s)
        {
            Vector3 e = s * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        static bool Overlaps(Bounds a, Bounds b)
        {
            Vector3 p = a.min, q = a.max, r = b.min, s = b.max;
            return p.x < s.x && q.x > r.x && p.y < s.y && q.y > r.y && p.z < s.z && q.z > r.z;
        }

        internal static List<Collider> Live() { return Engine.All<Collider>().FindAll(c => c.enabled); }

        static IEnumerable<Collider> Candidates(int mask, QueryTriggerInteraction q)
        {
            foreach (Collider c in Live())
                if ((mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore)) yield return c;
        }

        static int Fill(List<Collider> found, Collider[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        static List<Collider> Overlap(Vector3 p, float radius, int mask, QueryTriggerInteraction q)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(mask, q))
            {
                bool hit = c.Sphere(out Vector3 sc, out float sr)
                    ? (p - sc).sqrMagnitude <= (sr + radius) * (sr + radius)
                    : (p - c.bounds.ClosestPoint(p)).sqrMagnitude <= radius * radius;
                if (hit) found.Add(c);
            }
            return found;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            foreach (RaycastHit h in hits)
                if (hit.collider == null || h.distance < hit.distance) hit = h;
            return hit.collider != null;
        }

        // Sweeps a sphere (radius 0: a ray) and returns every hit within maxDistance; shapes that hold the
        // start are skipped, or reported at distance 0 when overlaps is set.
        static List<RaycastHit> Cast(Vector3 o, Vector3 dir, float radius, float max, int mask, QueryTriggerInteraction q, bool overlaps)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = dir.normalized;
            if (d == Vector3.zero) return hits;
            foreach (Collider c in Candidates(mask, q))
            {
                float t;
                Vector3 n, point;
                if (c.Sphere(out Vector3 sc, out float sr))
                {
                    float r = sr + radius;
                    Vector3 oc = o - sc;
                    float b = Vector3.Dot(oc, d), k = oc.sqrMagnitude - r * r;
                    if (k <= 0f) { if (overlaps) hits.Add(new RaycastHit(c, 0f, Vector3.zero, -d)); continue; }
                    float disc = b * b - k;
                    if (disc < 0f) continue;
                    t = -b - Mathf.Sqrt(disc);
                    if (t < 0f) continue;
                    n = (o + d * t - sc).normalized;
                    point = sc + n * sr;
                }
                else
                {
                    // A box or capsule is tested as its world axis-aligned bounds. A rotated box
                    // is therefore larger here, and a capsule has square corners; the engine tests
                    // the real shape.
                    Bounds box = c.bounds;
                    Vector3 lo = box.min - Vector3.one * radius, hi = box.max + Vector3.one * radius;
                    if (InBox(o, lo, hi)) { if (overlaps) hits.Add(new RaycastHit(c, 0f, Vector3.zero, -d)); continue; }
                    if (!RayBox(o, d, lo, hi, out t, out n)) continue;
                    point = radius > 0f ? box.ClosestPoint(o + d * t) : o + d * t;
                }
                if (t <= max) hits.Add(new RaycastHit(c, t, point, n));
            }
            return hits;
        }

        static bool InBox(Vector3 p, Vector3 lo, Vector3 hi)
        {
            return p.x > lo.x && p.x < hi.x && p.y > lo.y && p.y < hi.y && p.z > lo.z && p.z < hi.z;
        }

        // Slab test; n is the outward normal of the face the ray enters.
        static bool RayBox(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float t, out Vector3 n)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            t = 0f;
            n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i], side = -1f;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; side = 1f; }
                if (t1 > near) { near = t1; n = Vector3.zero; n[i] = side; }
                far = Mathf.Min(far, t2);
                if (near > far) return false;
            }
            t = near;
            return near >= 0f;
        }

        // Movement

        static bool Owns(Component self, Collider c)
        {
            if (self is Rigidbody rb && c.attachedRigidbody == rb) return true;
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t == self.transform) return true;
            return false;
        }

        static Component Body(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null) return rb.detectCollisions ? rb : null;
            CharacterController cc = c as CharacterController ?? c.GetComponent<CharacterController>();
            return cc != null && cc.enabled && cc.detectCollisions ? cc : null;
        }

        static bool Solid(Collider c)
        {
            if (c.isTrigger || c is CharacterController cc && !cc.detectCollisions) return false;
            Rigidbody rb = c.attachedRigidbody;
            return rb == null || rb.detectCollisions;
        }

        // The highest solid top (of a collider the box overlaps across) that the box's bottom was at or
        // above before the move and passes below (or reaches, moving down) after it.
        internal static Collider Land(Bounds before, Vector3 motion, Component self, List<Collider> live, out float top)
        {
            Collider ground = null;
            top = float.NegativeInfinity;
            Vector3 lo = before.min + motion, hi = before.max + motion;
            foreach (Collider c in live)
            {
                if (!c || !Solid(c) || Owns(self, c)) continue;
                Bounds o = c.bounds;
                float y = o.max.y;
                if (before.min.y >= y - 1e-3f && (lo.y < y || motion.y < 0f && lo.y <= y) && y > top
                    && lo.x < o.max.x && hi.x > o.min.x && lo.z < o.max.z && hi.z > o.min.z)
                {
                    ground = c;
                    top = y;
                }
            }
            return ground;
        }

        // Called by the engine after each FixedUpdate pass: bodies move first, then triggers are sent.
        internal static void FixedStep()
        {
            List<Collider> live = Live();
            foreach (Rigidbody rb in Engine.All<Rigidbody>())
                if (rb && !rb.isKinematic) rb.Step(Time.fixedDeltaTime, live);

            live = Live();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in live)
            {
                if (!t.isTrigger) continue;
                Bounds tb = t.bounds;
                Component tBody = Body(t);
                foreach (Collider m in live)
                {
                    Component body = Body(m);
                    // The other collider must belong to a rigidbody or an enabled character
                    // controller, and layers are not checked. The engine also reports a trigger
                    // that has its own rigidbody touching a collider with no body, and it skips
                    // layer pairs set not to collide.
                    if (m == t || body == null || body == tBody || m.gameObject == t.gameObject || now.Contains((m, t))) continue;
                    if (Overlaps(tb, m.bounds)) now.Add((t, m));
                }
            }
            HashSet<(Collider, Collider)> old = touching;
            HashSet<Collider> alive = new HashSet<Collider>(live);
            touching = now;
            // A pair whose collider was destroyed, disabled or left the scene is dropped without a message.
            foreach ((Collider, Collider) p in old)
                if (!now.Contains(p) && alive.Contains(p.Item1) && alive.Contains(p.Item2) && Body(p.Item2) != null)
                    Send(p, "OnTriggerExit");
            foreach ((Collider, Collider) p in now)
                Send(p, old.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static void Send((Collider, Collider) pair, string message)
        {
            Tell(pair.Item1, message, pair.Item2);
            Tell(pair.Item2, message, pair.Item1);
        }

        // To the collider's object and, if the collider sits under its body's object, to that object too.
        static void Tell(Collider self, string message, Collider other)
        {
            if (!self || !other) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, other);
        }
    }
}
