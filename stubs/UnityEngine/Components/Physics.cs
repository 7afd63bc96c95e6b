// Stand-in for the Unity engine: colliders as world-space shapes, the Physics queries and the trigger step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    // The world shape, set by Place from the transform: a round shape is the points within R of the segment A-B
    // (a sphere has A = B); a box has centre A, unit axes U and half extents H. Lo-Hi bound it.
    public abstract class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center;
        internal Vector3 A, B, Lo, Hi;
        internal float R;
        internal Vector3[] U;
        internal float[] H;
        internal abstract void Place();
        internal bool Live => enabled && !dead && !go.dead && go.activeInHierarchy;
        internal static readonly Vector3[] Axes = { Vector3.right, Vector3.up, Vector3.forward };
        internal static float C(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        // World length of a local offset from the centre (so scale along it).
        protected float Len(Vector3 d) => (transform.TransformPoint(center + d) - transform.TransformPoint(center)).magnitude;
        internal void Round(Vector3 a, Vector3 b, float r)
        {
            A = a; B = b; R = r; U = null;
            var e = Vector3.one * r;
            Lo = Vector3.Min(a, b) - e; Hi = Vector3.Max(a, b) + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override void Place()
        {
            var q = transform.rotation;
            A = B = transform.TransformPoint(center); R = 0;
            if (U == null) { U = new Vector3[3]; H = new float[3]; }
            var e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                U[i] = q * Axes[i];
                H[i] = Len(Axes[i] * (C(size, i) * 0.5f));
                var w = U[i] * H[i];
                e += new Vector3(MathF.Abs(w.x), MathF.Abs(w.y), MathF.Abs(w.z));
            }
            Lo = A - e; Hi = A + e;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override void Place()
        {
            var c = transform.TransformPoint(center);
            Round(c, c, radius * MathF.Max(Len(Axes[0]), MathF.Max(Len(Axes[1]), Len(Axes[2]))));
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public int direction = 1; // 0 = X, 1 = Y, 2 = Z
        internal override void Place()
        {
            float s = 0;
            for (int i = 0; i < 3; i++) if (i != direction) s = MathF.Max(s, Len(Axes[i]));
            var c = transform.TransformPoint(center);
            var ax = transform.TransformPoint(center + Axes[direction]) - c;
            float r = radius * s, half = MathF.Max(height * 0.5f * ax.magnitude - r, 0f);
            var d = ax.normalized * half;
            Round(c - d, c + d, r);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    // Queries see enabled colliders of active scene objects whose layer is in the mask; UseGlobal hits triggers.
    public static class Physics
    {
        public const int AllLayers = -1, DefaultRaycastLayers = ~(1 << 2);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var probe = new SphereCollider();
            probe.Round(position, position, radius);
            return Live(layerMask, queryTriggerInteraction).FindAll(c => Overlap(probe, c)).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);

        // The nearest hit within maxDistance; a collider the origin is inside of is not hit (as in Unity).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            Vector3 o = ray.origin, n = ray.direction.normalized;
            if (n.sqrMagnitude == 0) return false;
            foreach (var c in Live(layerMask, queryTriggerInteraction))
            {
                float t = Enter(o, n, c);
                if (t >= 0 && t <= maxDistance && ((object)hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { point = o + n * t, distance = t, collider = c };
            }
            return (object)hitInfo.collider != null;
        }

        static List<Collider> Live(int mask, QueryTriggerInteraction q)
        {
            var l = new List<Collider>();
            foreach (var g in EngineHost.roots) Collect(g, l, mask, q == QueryTriggerInteraction.Ignore);
            return l;
        }
        static void Collect(GameObject g, List<Collider> l, int mask, bool noTriggers)
        {
            if (!g.self) return;
            if (((1 << g.layer) & mask) != 0)
                foreach (var x in g.comps)
                    if (x is Collider c && c.enabled && !c.dead && !(noTriggers && c.isTrigger)) { c.Place(); l.Add(c); }
            foreach (var k in g.transform.kids) Collect(k.gameObject, l, mask, noTriggers);
        }

        // Trigger step (after FixedUpdate): a pair of colliders on different objects, at least one a trigger, that
        // overlaps now and did not at the last step gets OnTriggerEnter(other) on every component of each object.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void Step()
        {
            var l = Live(AllLayers, QueryTriggerInteraction.Collide);
            var now = new HashSet<(Collider, Collider)>();
            var fresh = new List<(Collider, Collider)>();
            for (int i = 0; i < l.Count; i++)
                for (int j = i + 1; j < l.Count; j++)
                {
                    Collider x = l[i], y = l[j];
                    if (!(x.isTrigger || y.isTrigger) || x.go == y.go || !Near(x, y) || !Overlap(x, y)) continue;
                    now.Add((x, y));
                    if (!touching.Contains((x, y)) && !touching.Contains((y, x))) fresh.Add((x, y));
                }
            touching = now;
            foreach (var (x, y) in fresh)
            {
                if (x.Live && y.Live) Tell(x, y);
                if (x.Live && y.Live) Tell(y, x); else now.Remove((x, y));
            }
        }
        internal static void Reset() => touching.Clear();
        static void Tell(Collider to, Collider other)
        {
            foreach (var c in to.go.comps.ToArray()) if (!c.dead) EngineHost.Send(c, "OnTriggerEnter", other);
        }

        static bool Near(Collider x, Collider y) =>
            x.Lo.x <= y.Hi.x && y.Lo.x <= x.Hi.x && x.Lo.y <= y.Hi.y && y.Lo.y <= x.Hi.y && x.Lo.z <= y.Hi.z && y.Lo.z <= x.Hi.z;

        static bool Overlap(Collider x, Collider y)
        {
            if (x.U != null && y.U != null) return Boxes(x, y);
            if (x.U != null) { var t = x; x = y; y = t; }
            float r = x.R + y.R;
            if (x.A == x.B) return Dist(x.A, y) <= r;
            // Distance from a point to a convex shape is convex along the segment: ternary search.
            float lo = 0, hi = 1;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (Dist(Vector3.Lerp(x.A, x.B, m1), y) < Dist(Vector3.Lerp(x.A, x.B, m2), y)) hi = m2; else lo = m1;
            }
            return Dist(Vector3.Lerp(x.A, x.B, (lo + hi) / 2), y) <= r;
        }

        // Distance from p to the segment of a round shape, or to a box.
        static float Dist(Vector3 p, Collider c)
        {
            var q = c.A;
            if (c.U == null)
            {
                var ab = c.B - c.A;
                float s = ab.sqrMagnitude;
                if (s > 0) q += ab * Mathf.Clamp01(Vector3.Dot(p - c.A, ab) / s);
            }
            else for (int i = 0; i < 3; i++) q += c.U[i] * Mathf.Clamp(Vector3.Dot(p - c.A, c.U[i]), -c.H[i], c.H[i]);
            return (p - q).magnitude;
        }

        // Separating axis test of two oriented boxes.
        static bool Boxes(Collider x, Collider y)
        {
            var d = y.A - x.A;
            for (int i = 0; i < 15; i++)
            {
                var l = i < 3 ? x.U[i] : i < 6 ? y.U[i - 3] : Vector3.Cross(x.U[(i - 6) / 3], y.U[(i - 6) % 3]);
                if (l.sqrMagnitude < 1e-10f) continue;
                float p = 0;
                for (int k = 0; k < 3; k++) p += x.H[k] * MathF.Abs(Vector3.Dot(x.U[k], l)) + y.H[k] * MathF.Abs(Vector3.Dot(y.U[k], l));
                if (MathF.Abs(Vector3.Dot(d, l)) > p) return false;
            }
            return true;
        }

        // Distance along the ray (unit n) to where it enters the shape, or -1 (missed, or the origin is inside).
        static float Enter(Vector3 o, Vector3 n, Collider c)
        {
            if (Dist(o, c) <= c.R) return -1;
            if (c.U != null)
            {
                float lo = 0, hi = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float a = Vector3.Dot(o - c.A, c.U[i]), b = Vector3.Dot(n, c.U[i]);
                    if (MathF.Abs(b) < 1e-8f) { if (MathF.Abs(a) > c.H[i]) return -1; continue; }
                    float t1 = (-c.H[i] - a) / b, t2 = (c.H[i] - a) / b;
                    lo = MathF.Max(lo, MathF.Min(t1, t2)); hi = MathF.Min(hi, MathF.Max(t1, t2));
                }
                return lo <= hi ? lo : -1;
            }
            float best = MathF.Min(Ball(o, n, c.A, c.R), Ball(o, n, c.B, c.R));
            var ab = c.B - c.A;
            float len = ab.magnitude;
            if (len > 0)
            {
                // The capsule's side: a cylinder around the segment.
                Vector3 u = ab / len, m = o - c.A, np = n - u * Vector3.Dot(n, u), mp = m - u * Vector3.Dot(m, u);
                float a = np.sqrMagnitude, b = Vector3.Dot(mp, np), disc = b * b - a * (mp.sqrMagnitude - c.R * c.R);
                if (a > 1e-12f && disc >= 0)
                {
                    float t = (-b - MathF.Sqrt(disc)) / a, s = Vector3.Dot(m + n * t, u);
                    if (t >= 0 && s >= 0 && s <= len) best = MathF.Min(best, t);
                }
            }
            return best < float.PositiveInfinity ? best : -1;
        }
        static float Ball(Vector3 o, Vector3 n, Vector3 c, float r)
        {
            var m = o - c;
            float b = Vector3.Dot(m, n), disc = b * b - (m.sqrMagnitude - r * r);
            if (disc < 0) return float.PositiveInfinity;
            float t = -b - MathF.Sqrt(disc);
            return t >= 0 ? t : float.PositiveInfinity;
        }
    }
}
