// Stand-in for Unity's Physics (UnityEngine): Simulate moves Rigidbodies and sends trigger/collision messages; queries test the colliders' spheres and boxes.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4, AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly int[] ignored = new int[32];
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>(new Same());

        sealed class Same : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignored[a] |= 1 << b; ignored[b] |= 1 << a; }
            else { ignored[a] &= ~(1 << b); ignored[b] &= ~(1 << a); }
        }

        public static void Simulate(float step)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb.gameObject.activeInHierarchy) rb.Step(step);
            List<Collider> cols = Live();
            var now = new Dictionary<(Collider, Collider), bool>(new Same());
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb || (ignored[a.gameObject.layer] >> b.gameObject.layer & 1) != 0 || !Overlap(a, b)) continue;
                    bool trig = a.isTrigger || b.isTrigger;
                    bool had = touching.Remove((a, b), out bool old) || touching.Remove((b, a), out old);
                    if (had && old != trig) { Send(a, b, old, "Exit"); had = false; }
                    now[(a, b)] = trig;
                    Send(a, b, trig, had ? "Stay" : "Enter");
                }
            Dictionary<(Collider, Collider), bool> ended = touching;
            touching = now;
            // As in Unity, deactivating or destroying a collider while it touches registers no exit.
            foreach (var p in ended)
                if (cols.Contains(p.Key.Item1) && cols.Contains(p.Key.Item2)) Send(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
        }

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
            return list;
        }

        static void Send(Collider a, Collider b, bool trig, string phase)
        {
            Tell(a, b, trig, phase);
            Tell(b, a, trig, phase);
        }

        static void Tell(Collider self, Collider other, bool trig, string phase)
        {
            if (self == null) return;
            string name = (trig ? "OnTrigger" : "OnCollision") + phase;
            object arg = trig ? other : Hit(self, other);
            self.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }

        static Collision Hit(Collider self, Collider other)
        {
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            self.Shape(out Vector3 c1, out _, out _);
            other.Shape(out Vector3 c2, out Vector3 h2, out float r2);
            Vector3 p = Closest(c2, h2, r2, c1), n = (c1 - p).normalized;
            if (n == Vector3.zero) n = (c1 - c2).normalized;
            // Carries one contact, the point of the other shape nearest this collider's centre,
            // where Unity may list several contact points.
            return new Collision
            {
                collider = other, rigidbody = theirs,
                relativeVelocity = (theirs != null ? theirs.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero),
                contacts = new[] { new ContactPoint { point = p, normal = n } }
            };
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Shape(out Vector3 c1, out Vector3 h1, out float r1);
            b.Shape(out Vector3 c2, out Vector3 h2, out float r2);
            return Overlap(c1, h1, r1, c2, h2, r2);
        }

        /// <summary>
        /// Rotated boxes, capsules and mesh colliders enter here as the axis-aligned box around
        /// their extents, so contacts can be reported where Unity's exact shapes would not touch.
        /// </summary>
        static bool Overlap(Vector3 c1, Vector3 h1, float r1, Vector3 c2, Vector3 h2, float r2)
        {
            if (r1 < 0 && r2 < 0)
                return Math.Abs(c1.x - c2.x) <= h1.x + h2.x && Math.Abs(c1.y - c2.y) <= h1.y + h2.y && Math.Abs(c1.z - c2.z) <= h1.z + h2.z;
            if (r1 < 0) return Overlap(c2, h2, r2, c1, h1, r1);
            return (Closest(c2, h2, r2, c1) - c1).sqrMagnitude <= r1 * r1;
        }

        // Closest point of the solid shape to p.
        static Vector3 Closest(Vector3 c, Vector3 h, float r, Vector3 p)
        {
            if (r < 0) return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
            Vector3 d = p - c;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }

        // Casts a sphere of radius r (0 for a ray); colliders that already hold the origin are not hit, as in Unity.
        static List<RaycastHit> Cast(Vector3 o, Vector3 d, float r, float max, int mask, QueryTriggerInteraction q)
        {
            d = d.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live())
            {
                // UseGlobal lets triggers be hit, as Collide does; Unity decides this by
                // Physics.queriesHitTriggers, which is true by default, so results match only
                // while that stays true.
                if ((mask >> c.gameObject.layer & 1) == 0 || (c.isTrigger && q == QueryTriggerInteraction.Ignore)) continue;
                c.Shape(out Vector3 cc, out Vector3 h, out float sr);
                Vector3 p = o - cc, n;
                float t;
                if (sr >= 0)
                {
                    float R = sr + r, b = Vector3.Dot(p, d), k = p.sqrMagnitude - R * R, disc = b * b - k;
                    if (k <= 0 || disc < 0 || (t = -b - (float)Math.Sqrt(disc)) < 0) continue;
                    n = (p + d * t).normalized;
                }
                else if (!Slab(p, d, h + new Vector3(r, r, r), out t, out n)) continue;
                if (t <= max) hits.Add(new RaycastHit { point = o + d * t - n * r, normal = n, distance = t, collider = c });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        static bool Slab(Vector3 p, Vector3 d, Vector3 h, out float t, out Vector3 n)
        {
            float[] P = { p.x, p.y, p.z }, D = { d.x, d.y, d.z }, H = { h.x, h.y, h.z };
            float far = float.PositiveInfinity;
            int axis = 0;
            t = float.NegativeInfinity;
            n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(D[i]) < 1e-9f) { if (Math.Abs(P[i]) > H[i]) return false; continue; }
                float t1 = (-H[i] - P[i]) / D[i], t2 = (H[i] - P[i]) / D[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > t) { t = t1; axis = i; }
                far = Math.Min(far, t2);
            }
            float s = -Math.Sign(D[axis]);
            n = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0);
            return t >= 0 && t <= far;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            First(Cast(origin, direction, 0, maxDistance, layerMask, q), out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            First(Cast(ray.origin, ray.direction, 0, maxDistance, layerMask, q), out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            First(Cast(origin, direction, radius, maxDistance, layerMask, q), out hitInfo);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            First(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, q), out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Live().FindAll(c =>
            {
                c.Shape(out Vector3 cc, out Vector3 h, out float r);
                return (layerMask >> c.gameObject.layer & 1) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore) && Overlap(position, Vector3.zero, radius, cc, h, r);
            }).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            OverlapSphere(position, radius, layerMask, q).Length > 0;
    }
}
