// A plain stand-in for the Unity engine (not Unity itself): 2D physics over axis-aligned collider bounds.
// Each fixed step: bodies move by their velocity, then overlapping pairs of enabled colliders on active objects are
// compared with the last step's: OnTriggerEnter2D / Exit2D when one of the two is a trigger, OnCollisionEnter2D / Exit2D
// when both are solid and one has a Rigidbody2D. No gravity, no pushing apart.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);

        internal override void OnCreated() => Physics2D.colliders.Add(this);
        internal bool Live => !destroyed && enabled && go.live;
        internal virtual Vector2 LocalHalfSize => Vector2.zero;

        /// <summary>World axis-aligned bounds of the shape (offset and size through the transform: position, rotation, lossy scale).</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector2 h = LocalHalfSize;
                Vector3 c = t.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f)), s = t.lossyScale;
                Quaternion r = t.rotation;
                Vector3 ex = new Vector3(s.x * h.x, 0f, 0f), ey = new Vector3(0f, s.y * h.y, 0f);
                if (r.w < 0.9999999f && r.w > -0.9999999f) { ex = r * ex; ey = r * ey; }
                return new Bounds(c, new Vector3(2f * (Math.Abs(ex.x) + Math.Abs(ey.x)), 2f * (Math.Abs(ex.y) + Math.Abs(ey.y)), 0f));
            }
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            Vector2 h = LocalHalfSize;
            return Math.Abs(local.x - m_Offset.x) <= h.x && Math.Abs(local.y - m_Offset.y) <= h.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Vector2 LocalHalfSize => m_Size * 0.5f;
    }

    /// <summary>Moves its object by velocity (world units per second) each fixed step.</summary>
    public class Rigidbody2D : Component
    {
        Vector2 m_Velocity;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        internal override void OnCreated() => Physics2D.bodies.Add(this);
    }

    public struct ContactPoint2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;

        public Vector2 point => m_Point;
        /// <summary>Points from the other collider towards this one.</summary>
        public Vector2 normal => m_Normal;
        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
    }

    /// <summary>What OnCollisionEnter2D / Exit2D receive; gameObject, collider, rigidbody are the other side's.</summary>
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;
        internal ContactPoint2D[] m_Contacts;

        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
        public Rigidbody2D rigidbody => m_Collider.attachedRigidbody;
        public Rigidbody2D otherRigidbody => m_OtherCollider.attachedRigidbody;
        public GameObject gameObject => m_Collider.gameObject;
        public Transform transform => m_Collider.transform;
        public ContactPoint2D[] contacts => m_Contacts;
        public int contactCount => m_Contacts.Length;
        public ContactPoint2D GetContact(int index) => m_Contacts[index];
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal Vector2 m_Centroid;
        internal float m_Distance;
        internal float m_Fraction;

        public Collider2D collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Vector2 point => m_Point;
        public Vector2 normal => m_Normal;
        /// <summary>Where the cast shape's centre was at the hit.</summary>
        public Vector2 centroid => m_Centroid;
        public float distance => m_Distance;
        public float fraction => m_Fraction;

        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static Dictionary<long, Pair> contacts = new Dictionary<long, Pair>();

        sealed class Pair
        {
            public Collider2D a, b;
            public bool trigger;
        }

        internal static void ResetState()
        {
            colliders.Clear();
            bodies.Clear();
            contacts.Clear();
        }

        internal static void Compact()
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in bodies.ToArray())
            {
                if (rb.destroyed || !rb.go.live || (rb.velocity.x == 0f && rb.velocity.y == 0f)) continue;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            List<Collider2D> live = colliders.FindAll(c => c.Live);
            int n = live.Count;
            Bounds[] bounds = new Bounds[n];
            Rigidbody2D[] rbs = new Rigidbody2D[n];
            int[] order = new int[n];
            // Contacts are found from axis-aligned bounds. A rotated box therefore touches over
            // its whole bounding box, which is larger than the oriented shape Unity tests.
            for (int i = 0; i < n; i++) { bounds[i] = live[i].bounds; rbs[i] = live[i].attachedRigidbody; order[i] = i; }
            Array.Sort(order, (p, q) => bounds[p].min.x.CompareTo(bounds[q].min.x));

            Dictionary<long, Pair> now = new Dictionary<long, Pair>();
            for (int i = 0; i < n; i++)
            {
                int p = order[i];
                Bounds bp = bounds[p];
                for (int j = i + 1; j < n; j++)
                {
                    int q = order[j];
                    Bounds bq = bounds[q];
                    if (bq.min.x >= bp.max.x) break;
                    if (bq.min.y >= bp.max.y || bp.min.y >= bq.max.y || bq.max.x <= bp.min.x) continue;
                    Collider2D a = live[p], b = live[q];
                    if (a.go == b.go || (rbs[p] != null && ReferenceEquals(rbs[p], rbs[q]))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Trigger pairs get through here even when neither collider has a Rigidbody2D.
                    // In Unity, trigger messages need a body on at least one side, so two static
                    // colliders never report them.
                    if (!trigger && rbs[p] == null && rbs[q] == null) continue;
                    if (a.instanceId > b.instanceId) { Collider2D x = a; a = b; b = x; }
                    now[((long)a.instanceId << 32) | (uint)b.instanceId] = new Pair { a = a, b = b, trigger = trigger };
                }
            }

            Dictionary<long, Pair> before = contacts;
            contacts = now;
            foreach (KeyValuePair<long, Pair> kv in before)
            {
                if (!now.TryGetValue(kv.Key, out Pair p) || p.trigger != kv.Value.trigger) Send(kv.Value, false);
            }
            foreach (KeyValuePair<long, Pair> kv in now)
            {
                if (!before.TryGetValue(kv.Key, out Pair p) || p.trigger != kv.Value.trigger) Send(kv.Value, true);
            }
        }

        static void Send(Pair pair, bool enter)
        {
            if (pair.trigger)
            {
                Func<Engine.Messages, Engine.Msg> which = enter ? (Func<Engine.Messages, Engine.Msg>)(m => m.triggerEnter) : m => m.triggerExit;
                SendBoth(pair.a, which, pair.b);
                SendBoth(pair.b, which, pair.a);
            }
            else
            {
                Func<Engine.Messages, Engine.Msg> which = enter ? (Func<Engine.Messages, Engine.Msg>)(m => m.collisionEnter) : m => m.collisionExit;
                SendBoth(pair.a, which, MakeCollision(pair.a, pair.b, enter));
                SendBoth(pair.b, which, MakeCollision(pair.b, pair.a, enter));
            }
        }

        /// <summary>To the collider's object and, when the collider is on a child of its Rigidbody2D, to the body's object too.</summary>
        static void SendBoth(Collider2D self, Func<Engine.Messages, Engine.Msg> which, object arg)
        {
            if (self.destroyed) return;
            Engine.SendPhysicsMessage(self.go, which, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) Engine.SendPhysicsMessage(rb.go, which, arg);
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other, bool withContact)
        {
            Collision2D c = new Collision2D { m_Collider = other, m_OtherCollider = self, m_Contacts = new ContactPoint2D[0] };
            if (!withContact || self.destroyed || other.destroyed) return c;
            Bounds s = self.bounds, o = other.bounds;
            float x0 = Math.Max(s.min.x, o.min.x), x1 = Math.Min(s.max.x, o.max.x);
            float y0 = Math.Max(s.min.y, o.min.y), y1 = Math.Min(s.max.y, o.max.y);
            Vector2 normal = x1 - x0 < y1 - y0
                ? new Vector2(s.center.x >= o.center.x ? 1f : -1f, 0f)
                : new Vector2(0f, s.center.y >= o.center.y ? 1f : -1f);
            c.m_Contacts = new[] { new ContactPoint2D { m_Point = new Vector2((x0 + x1) / 2f, (y0 + y1) / 2f), m_Normal = normal, m_Collider = other, m_OtherCollider = self } };
            return c;
        }

        static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.go.layer)) != 0;

        /// <summary>Sweeps a circle along direction; the first collider (trigger or not) on the mask's layers it touches.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in colliders)
            {
                if (!c.Live || !InMask(c, layerMask)) continue;
                // Casts also test against these bounds. A rotated box can be hit at points outside
                // its real outline, unlike Unity, which casts against the oriented shape.
                Bounds b = c.bounds;
                Vector2 lo = b.min, hi = b.max;
                float t = SweepCircle(origin, radius, dir, distance, lo, hi);
                if (t < 0f || t >= bestT) continue;
                bestT = t;
                Vector2 centre = origin + dir * t;
                Vector2 point = new Vector2(Mathf.Clamp(centre.x, lo.x, hi.x), Mathf.Clamp(centre.y, lo.y, hi.y));
                Vector2 normal = (centre - point).sqrMagnitude > 1e-10f ? (centre - point).normalized : -dir;
                best = new RaycastHit2D { m_Collider = c, m_Centroid = centre, m_Point = point, m_Normal = normal, m_Distance = t, m_Fraction = float.IsInfinity(distance) || distance == 0f ? 0f : t / distance };
            }
            return best;
        }

        /// <summary>Sweeps a box (rotated by angle degrees: its bounding box is used) along direction; every collider it touches, nearest first.</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            float rad = angle * Mathf.Deg2Rad, cos = Math.Abs((float)Math.Cos(rad)), sin = Math.Abs((float)Math.Sin(rad));
            Vector2 half = new Vector2(cos * size.x + sin * size.y, sin * size.x + cos * size.y) * 0.5f;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in colliders)
            {
                if (!c.Live || !InMask(c, layerMask)) continue;
                Bounds b = c.bounds;
                Vector2 lo = b.min, hi = b.max;
                float t = RayBox(origin, dir, distance, lo - half, hi + half, out Vector2 normal);
                if (t < 0f) continue;
                Vector2 centre = origin + dir * t;
                Vector2 point = new Vector2(Mathf.Clamp(centre.x, lo.x, hi.x), Mathf.Clamp(centre.y, lo.y, hi.y));
                hits.Add(new RaycastHit2D { m_Collider = c, m_Centroid = centre, m_Point = point, m_Normal = t == 0f ? -dir : normal, m_Distance = t, m_Fraction = float.IsInfinity(distance) || distance == 0f ? 0f : t / distance });
            }
            hits.Sort((p, q) => p.distance.CompareTo(q.distance));
            return hits.ToArray();
        }

        /// <summary>Entry distance of a ray into a box (0 when it starts inside), -1 when it misses within maxDistance.</summary>
        static float RayBox(Vector2 o, Vector2 d, float maxDistance, Vector2 lo, Vector2 hi, out Vector2 normal)
        {
            normal = Vector2.zero;
            float tMin = 0f, tMax = maxDistance;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, l = axis == 0 ? lo.x : lo.y, h = axis == 0 ? hi.x : hi.y;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < l || oa > h) return -1f;
                    continue;
                }
                float t1 = (l - oa) / da, t2 = (h - oa) / da;
                float sign = -1f;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; sign = 1f; }
                if (t1 > tMin) { tMin = t1; normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign); }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }

        /// <summary>Entry distance of a circle swept against a box: the box grown by the radius with rounded corners.</summary>
        static float SweepCircle(Vector2 o, float r, Vector2 d, float maxDistance, Vector2 lo, Vector2 hi)
        {
            float best = -1f;
            void Take(float t) { if (t >= 0f && t <= maxDistance && (best < 0f || t < best)) best = t; }
            Take(RayBox(o, d, maxDistance, new Vector2(lo.x - r, lo.y), new Vector2(hi.x + r, hi.y), out _));
            Take(RayBox(o, d, maxDistance, new Vector2(lo.x, lo.y - r), new Vector2(hi.x, hi.y + r), out _));
            foreach (Vector2 corner in new[] { lo, hi, new Vector2(lo.x, hi.y), new Vector2(hi.x, lo.y) })
            {
                Vector2 m = o - corner;
                float b = Vector2.Dot(m, d), c = m.sqrMagnitude - r * r;
                if (c <= 0f) { Take(0f); continue; }
                float disc = b * b - c;
                if (b > 0f || disc < 0f) continue;
                Take(-b - (float)Math.Sqrt(disc));
            }
            return best;
        }
    }
}
