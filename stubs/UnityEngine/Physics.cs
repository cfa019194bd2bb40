// Stand-in for UnityEngine's physics, plain: Box/Sphere/Capsule colliders as simple shapes, Rigidbody
// integrating forces, gravity and drag in the fixed step, push-out of bodies from solid colliders, Physics
// queries honouring layer masks (triggers are hit, Unity's default), LayerMask with a plain layer table,
// and OnTrigger*/OnCollision* Enter/Stay/Exit messages from the overlaps of each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from the project's tag and layer settings as
        /// in Unity. Only these names resolve, and any other name, such as a user layer a project
        /// defines, gives -1.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Ignore Sections" };
        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int mask)
        {
            return new LayerMask { m_Mask = mask };
        }

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(names, layerName);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    // A collider's shape in world space: a box (centre a, half size ext, rotation rot) or a segment a..b
    // swept by radius r (a sphere when a == b).
    internal struct Shape
    {
        public Vector3 a, b, ext;
        public Quaternion rot;
        public float r;
        public bool box;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;

        protected Collider()
        {
            Physics.Hook();
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (!value)
                    Physics.Forget(this);
                m_Enabled = value;
            }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public Bounds bounds
        {
            // Unity gives an empty box for a disabled collider or one on an inactive object. This
            // stub returns the shape's bounds in every case.
            get { return Physics.BoundsOf(shape); }
        }

        internal virtual Shape shape
        {
            get { return new Shape { a = transform.position, b = transform.position }; }
        }

        internal Shape Segment(Vector3 center, Vector3 axis, float half, float radius)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Shape { a = c - axis * half, b = c + axis * half, r = radius * scale };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape shape
        {
            get { return new Shape { box = true, a = transform.TransformPoint(center), ext = Physics.Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f, rot = transform.rotation }; }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape shape
        {
            get { return Segment(center, Vector3.zero, 0f, radius); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Shape shape
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
                // The capsule always runs along the transform's local Y axis, Unity's default
                // direction. Unity's CapsuleCollider can also be set to run along X or Z, which
                // this stub cannot.
                var shape = Segment(center, transform.up, Mathf.Max(height * Mathf.Abs(s.y) * 0.5f - r, 0f), 0f);
                shape.r = r;
                return shape;
            }
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        Vector3 m_Velocity, m_AngularVelocity, accel, angular_accel, dv, dw;
        Vector3? move_position;
        Quaternion? move_rotation;
        /// <summary>
        /// A body sleeps only after Sleep() is called. Unlike Unity, it is never put to sleep on
        /// its own when it comes to rest.
        /// </summary>
        bool sleeping;

        Rigidbody()
        {
            Physics.Hook();
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; sleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; sleeping = false; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 p)
        {
            move_position = p;
        }

        public void MoveRotation(Quaternion q)
        {
            move_rotation = q;
        }

        public void Sleep()
        {
            sleeping = true;
            m_Velocity = m_AngularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        // Force and Impulse are divided by the mass; the inertia is taken as the mass about every axis.
        void Apply(Vector3 force, Vector3 torque, ForceMode mode)
        {
            sleeping = false;
            float k = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1f / mass : 1f;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                accel += force * k;
                angular_accel += torque * k;
            }
            else
            {
                dv += force * k;
                dw += torque * k;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Apply(force, Vector3.zero, mode);
        }

        public void AddTorque(float x, float y, float z)
        {
            Apply(Vector3.zero, new Vector3(x, y, z), ForceMode.Force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            Apply(force, Vector3.Cross(position - transform.position, force), mode);
        }

        // The force falls off linearly to zero at the radius; the upwards modifier lowers the apparent centre.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
                return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            Apply(dir * (explosionForce * falloff), Vector3.zero, mode);
        }

        internal void Integrate(float dt)
        {
            Vector3 from = transform.position;
            if (move_position.HasValue)
                transform.position = move_position.Value;
            if (move_rotation.HasValue)
                transform.rotation = move_rotation.Value;
            if (isKinematic)
                m_Velocity = (transform.position - from) / dt;
            else if (!sleeping)
            {
                m_Velocity += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt + dv;
                m_Velocity *= Mathf.Clamp01(1f - drag * dt);
                m_AngularVelocity += angular_accel * dt + dw;
                // Angular speed is capped at a fixed 7, where Unity reads the cap from the
                // settable maxAngularVelocity.
                m_AngularVelocity = Vector3.ClampMagnitude(m_AngularVelocity * Mathf.Clamp01(1f - angularDrag * dt), 7f);
                transform.position += m_Velocity * dt;
                float w = m_AngularVelocity.magnitude;
                if (w > 0f)
                    transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w) * transform.rotation;
            }
            move_position = null;
            move_rotation = null;
            accel = angular_accel = dv = dw = Vector3.zero;
        }

        // Moves the body out of a solid collider and stops its motion into it.
        internal void Push(Vector3 offset, Vector3 normal)
        {
            // Unlike Unity, no friction, bounce or physics material is applied: only the velocity
            // along the surface survives, and no momentum passes to the other body.
            transform.position += offset;
            float into = Vector3.Dot(m_Velocity, normal);
            if (into < 0f)
                m_Velocity -= normal * into;
        }
    }

    public static class Physics
    {
        sealed class Pair
        {
            public Collider a, b;
            public bool trigger;
            public Vector3 normal, point;
        }

        const int DefaultRaycastLayers = ~(1 << 2);
        const float ContactOffset = 0.01f;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
        static bool hooked;

        internal static void Hook()
        {
            if (hooked)
                return;
            hooked = true;
            Engine.FixedStep += Step;
        }

        // A collider that is switched off leaves its pairs without Exit messages (as in Unity) and
        // gets Enter again when it is switched back on.
        internal static void Forget(Collider c)
        {
            foreach (var key in new List<long>(pairs.Keys))
                if (ReferenceEquals(pairs[key].a, c) || ReferenceEquals(pairs[key].b, c))
                    pairs.Remove(key);
        }

        static void Scene(List<Collider> colliders, List<Rigidbody> bodies)
        {
            foreach (var go in Engine.Objects.ToArray())
                if (go.registered && !go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider col && !col.destroyed && col.enabled)
                            colliders.Add(col);
                        else if (c is Rigidbody rb && !rb.destroyed && bodies != null)
                            bodies.Add(rb);
        }

        static void Step(float dt)
        {
            var colliders = new List<Collider>();
            var bodies = new List<Rigidbody>();
            Scene(colliders, bodies);
            foreach (var rb in bodies)
                rb.Integrate(dt);
            int n = colliders.Count;
            var owner = new Rigidbody[n];
            for (int i = 0; i < n; i++)
                owner[i] = colliders[i].attachedRigidbody;
            var now = new Dictionary<long, Pair>();
            // Every pair is tested whatever its layers, whereas Unity skips a pair whose layers
            // are switched off in its layer collision matrix.
            for (int pass = 0; pass < 2; pass++)
                for (int i = 0; i < n; i++)
                    for (int j = i + 1; j < n; j++)
                    {
                        Collider a = colliders[i], b = colliders[j];
                        Rigidbody ra = owner[i], rb = owner[j];
                        if (ra == rb)
                            continue;
                        bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
                        bool trigger = a.isTrigger || b.isTrigger;
                        if (!trigger && !da && !db)
                            continue;
                        Shape sa = a.shape, sb = b.shape;
                        Bounds ba = BoundsOf(sa), bb = BoundsOf(sb);
                        ba.extents += Vector3.one * ContactOffset;
                        if (!ba.Intersects(bb))
                            continue;
                        float gap = Contact(sa, sb, out var normal, out var point);
                        if (pass == 0)
                        {
                            if (trigger || gap >= 0f)
                                continue;
                            float share = da && db ? 0.5f : 1f;
                            if (da)
                                ra.Push(normal * (-gap * share), normal);
                            if (db)
                                rb.Push(normal * (gap * share), -normal);
                        }
                        else if (gap <= ContactOffset)
                            now[Key(a, b)] = new Pair { a = a, b = b, trigger = trigger, normal = normal, point = point };
                    }
            var live = new HashSet<Collider>(colliders, ReferenceEqualityComparer.Instance);
            var events = new List<KeyValuePair<Pair, string>>();
            foreach (var pair in pairs)
                if (!now.ContainsKey(pair.Key) && live.Contains(pair.Value.a) && live.Contains(pair.Value.b))
                    events.Add(new KeyValuePair<Pair, string>(pair.Value, "Exit"));
            foreach (var pair in now)
                events.Add(new KeyValuePair<Pair, string>(pair.Value, pairs.TryGetValue(pair.Key, out var p) && p.trigger == pair.Value.trigger ? "Stay" : "Enter"));
            pairs = now;
            foreach (var e in events)
            {
                Pair p = e.Key;
                string name = (p.trigger ? "OnTrigger" : "OnCollision") + e.Value;
                Send(p.a, name, p.trigger ? p.b : (object)Hit(p.b, p.point, p.normal, e.Value));
                Send(p.b, name, p.trigger ? p.a : (object)Hit(p.a, p.point, -p.normal, e.Value));
            }
        }

        static Collision Hit(Collider other, Vector3 point, Vector3 normal, string phase)
        {
            // Each Collision carries at most one contact point, where Unity can report several for
            // one pair.
            var contacts = phase == "Exit" ? new ContactPoint[0] : new[] { new ContactPoint { point = point, normal = normal } };
            return new Collision { collider = other, contacts = contacts };
        }

        // The message goes to every MonoBehaviour of the collider's object and of its rigidbody's object
        // (disabled ones too, as in Unity).
        static void Send(Collider self, string name, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
                targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.awakened)
                        Engine.Call(mb, name, arg, true);
        }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, maxDistance, layerMask).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(origin, 0f, direction, maxDistance, layerMask), out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, maxDistance, layerMask).ToArray();
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, 0f, direction, maxDistance, layerMask);
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(origin, radius, direction, maxDistance, layerMask), out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            var colliders = new List<Collider>();
            Scene(colliders, null);
            return colliders.FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Gap(c.shape, position) <= radius).ToArray();
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // Every collider on the mask that a sphere of the radius (0: a ray) meets along the way, nearest
        // first; colliders that it starts in are not hit, as in Unity.
        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            var colliders = new List<Collider>();
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
                return hits;
            Scene(colliders, null);
            foreach (var c in colliders)
            {
                Shape s = c.shape;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || Gap(s, origin) <= radius)
                    continue;
                float t;
                Vector3 normal;
                bool hit = s.box && radius == 0f ? RayBox(s, origin, d, out t, out normal)
                    : s.box ? Trace(s, origin, d, radius, maxDistance, out t, out normal)
                    : RayCapsule(s.a, s.b, s.r + radius, origin, d, out t, out normal);
                if (hit && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = t, normal = normal, point = origin + d * t - normal * radius });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        static bool RayBox(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            Quaternion inv = Quaternion.Inverse(s.rot);
            Vector3 lo = inv * (o - s.a), ld = inv * d;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(lo, i), di = Get(ld, i), e = Get(s.ext, i);
                if (Math.Abs(di) < 1e-8f)
                {
                    if (Math.Abs(oi) > e)
                        near = float.PositiveInfinity;
                    continue;
                }
                float t1 = (-e - oi) / di, t2 = (e - oi) / di;
                if (t1 > t2)
                {
                    float x = t1;
                    t1 = t2;
                    t2 = x;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Math.Min(far, t2);
            }
            t = near;
            float sign = Get(ld, axis) > 0f ? -1f : 1f;
            Vector3 n = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            normal = s.rot * n;
            return near <= far && near >= 0f && !float.IsInfinity(near);
        }

        // A sphere swept against a box: steps forward by the exact distance to the box until it touches.
        static bool Trace(Shape s, Vector3 o, Vector3 d, float radius, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 64 && t <= maxDistance; i++)
            {
                Vector3 p = o + d * t;
                float gap = Gap(s, p) - radius;
                if (gap < 1e-4f)
                {
                    normal = (p - Closest(s, p)).normalized;
                    return true;
                }
                t += gap;
            }
            return false;
        }

        static bool RayCapsule(Vector3 a, Vector3 b, float r, Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float qa = baba - bard * bard;
            if (qa > 1e-8f)
            {
                float qb = baba * Vector3.Dot(d, oa) - baoa * bard;
                float qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
                float h = qb * qb - qa * qc;
                if (h >= 0f)
                {
                    float tc = (-qb - Mathf.Sqrt(h)) / qa, y = baoa + tc * bard;
                    if (tc >= 0f && y > 0f && y < baba)
                        t = tc;
                }
            }
            t = Mathf.Min(t, Mathf.Min(RaySphere(a, r, o, d), RaySphere(b, r, o, d)));
            Vector3 p = o + d * t;
            normal = (p - Closest(a, b, p)).normalized;
            return !float.IsInfinity(t);
        }

        static float RaySphere(Vector3 c, float r, Vector3 o, Vector3 d)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), h = b * b - (Vector3.Dot(oc, oc) - r * r);
            float t = h < 0f ? -1f : -b - Mathf.Sqrt(h);
            return t >= 0f ? t : float.PositiveInfinity;
        }

        static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        internal static Bounds BoundsOf(Shape s)
        {
            if (!s.box)
                return new Bounds((s.a + s.b) * 0.5f, Abs(s.b - s.a) + Vector3.one * (2f * s.r));
            Vector3 e = Abs(s.rot * new Vector3(s.ext.x, 0f, 0f)) + Abs(s.rot * new Vector3(0f, s.ext.y, 0f)) + Abs(s.rot * new Vector3(0f, 0f, s.ext.z));
            return new Bounds(s.a, e * 2f);
        }

        static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l = Vector3.Dot(ab, ab);
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        // The nearest point of the shape's core (the box, or the segment without its radius).
        static Vector3 Closest(Shape s, Vector3 p)
        {
            if (!s.box)
                return Closest(s.a, s.b, p);
            Vector3 l = Quaternion.Inverse(s.rot) * (p - s.a);
            l = new Vector3(Mathf.Clamp(l.x, -s.ext.x, s.ext.x), Mathf.Clamp(l.y, -s.ext.y, s.ext.y), Mathf.Clamp(l.z, -s.ext.z, s.ext.z));
            return s.a + s.rot * l;
        }

        // Distance from a point to the shape's surface (zero or less inside).
        static float Gap(Shape s, Vector3 p)
        {
            return (p - Closest(s, p)).magnitude - s.r;
        }

        // Distance between the surfaces of two shapes (negative when they overlap), the normal from s2
        // towards s1 and a point on s2's surface, by alternating projection between the two cores; cores
        // that meet are separated along the shallowest axis of their bounds.
        static float Contact(Shape s1, Shape s2, out Vector3 normal, out Vector3 point)
        {
            Vector3 p = s1.box ? s1.a : (s1.a + s1.b) * 0.5f, q = p;
            for (int i = 0; i < 12; i++)
            {
                q = Closest(s2, p);
                p = Closest(s1, q);
            }
            float dist = (p - q).magnitude;
            if (dist > 1e-5f)
            {
                normal = (p - q) / dist;
                point = q + normal * s2.r;
                return dist - s1.r - s2.r;
            }
            Bounds b1 = BoundsOf(s1), b2 = BoundsOf(s2);
            float depth = float.PositiveInfinity;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Math.Min(Get(b1.max, i), Get(b2.max, i)) - Math.Max(Get(b1.min, i), Get(b2.min, i));
                if (overlap < depth)
                {
                    depth = overlap;
                    float sign = Get(b1.center, i) < Get(b2.center, i) ? -1f : 1f;
                    normal = i == 0 ? new Vector3(sign, 0f, 0f) : i == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
                }
            }
            point = p;
            return -depth;
        }
    }
}
