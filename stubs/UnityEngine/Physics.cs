// Stand-in for the Unity engine (UnityEngine): colliders, Rigidbody, trigger detection and Physics.Raycast, done plainly
// with axis-aligned world bounds. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        static Collider() { Engine.SystemsUpdate += Physics.TriggerStep; }

        /// <summary>World axis-aligned bounds (a rotated box gives the bounds of its corners).</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Two non-sphere colliders count as overlapping when their world bounds meet, so a rotated
        /// box reaches past its true shape. Unity tests the actual shapes.
        /// </summary>
        internal virtual bool Overlaps(Collider o) => bounds.Intersects(o.bounds);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var t = transform;
                var b = new Bounds(t.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
        internal override bool Overlaps(Collider o)
        {
            float r = WorldRadius; Vector3 c = WorldCenter;
            if (o is SphereCollider s) { float rr = r + s.WorldRadius; return (c - s.WorldCenter).sqrMagnitude <= rr * rr; }
            // A rotated box is tested through its world bounds here, unlike Unity's exact
            // sphere-box test.
            var b = o.bounds;   // sphere against the other's box: distance to its closest point
            Vector3 p = Vector3.Min(Vector3.Max(c, b.min), b.max);
            return (p - c).sqrMagnitude <= r * r;
        }
    }

    /// <summary>Only switched on and off by the game (2D physics is not simulated).</summary>
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1f;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.VelocityChange: return f;
                case ForceMode.Impulse: return f / mass;
                case ForceMode.Acceleration: return f * 0.02f;
                default: return f * 0.02f / mass;
            }
        }

        /// <summary>Moves a non-kinematic body by its velocity (and gravity); there is no collision response.</summary>
        internal override void EngineUpdate()
        {
            if (isKinematic) return;
            float dt = Time.deltaTime;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;

        static List<Collider> Live()
        {
            var l = new List<Collider>();
            foreach (var c in Engine.components) if (c is Collider k && k.enabled && Engine.Live(k)) l.Add(k);
            return l;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>Nearest collider on <paramref name="layerMask"/> whose bounds the ray enters within maxDistance (a ray starting inside a collider misses it).</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            if (direction.sqrMagnitude == 0f) return false;
            Vector3 d = direction.normalized;
            bool any = false;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // The ray is tested against each collider's world bounds, so a sphere is hit on
                // its bounding box and the normal always lies along one axis, unlike Unity's exact
                // shapes.
                var b = c.bounds;
                float tmin = 0f, tmax = maxDistance; int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = origin[i], v = d[i], lo = b.min[i], hi = b.max[i];
                    if (Mathf.Abs(v) < 1e-8f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) miss = true;
                }
                if (miss || axis < 0 || (any && tmin >= hitInfo.distance)) continue;
                var n = Vector3.zero; n[axis] = d[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit { point = origin + d * tmin, normal = n, distance = tmin, collider = c };
                any = true;
            }
            return any;
        }

        #region Triggers
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Each frame: pairs of live colliders (one a trigger) that start to overlap get OnTriggerEnter on both sides.</summary>
        internal static void TriggerStep()
        {
            var all = Live();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            var bs = all.ConvertAll(c => c.bounds);
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unity sends trigger messages only when at least one side has a Rigidbody,
                    // while this stub needs none, and it never sends OnTriggerStay or
                    // OnTriggerExit.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!bs[i].Intersects(bs[j]) || a.gameObject == b.gameObject) continue;
                    var rb = a.attachedRigidbody;
                    if (rb != null && rb == b.attachedRigidbody) continue;
                    if (!a.Overlaps(b)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add(key);
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in entered)
            {
                if (!a.enabled || !Engine.Live(a) || !b.enabled || !Engine.Live(b)) continue;
                Send(a, b);
                if (!a.enabled || !Engine.Live(a) || !b.enabled || !Engine.Live(b)) continue;
                Send(b, a);
            }
        }

        /// <summary>OnTriggerEnter to the scripts of the collider's object (and its rigidbody's object), enabled or not, as Unity does.</summary>
        static void Send(Collider self, Collider other)
        {
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var m in go.GetComponents<MonoBehaviour>())
                    if (Engine.Live(m)) Engine.SendMessageTo(m, "OnTriggerEnter", other);
        }
        #endregion
    }
}
