// Stand-in for Unity's Collider, SphereCollider, BoxCollider and CapsuleCollider (engine not available here): world shapes for the Physics stand-in.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r) return r;
                }
                return null;
            }
        }

        /// <summary>
        /// These bounds are computed even for a disabled collider or an inactive object, whereas
        /// Unity gives an empty box in that case.
        /// </summary>
        public Bounds bounds { get { Shape s = GetShape(); return new Bounds((s.min + s.max) * 0.5f, s.max - s.min); } }

        internal bool live { get { return this && enabled && gameObject.activeInHierarchy; } }

        internal virtual Shape GetShape() { return Round(Vector3.zero, Vector3.zero, 0f); }

        internal Vector3 World(Vector3 local) { return transform.position + transform.rotation * Mul(local, transform.lossyScale); }

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
        internal static float C(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        internal static Vector3 Axis(int i, float s) { return new Vector3(i == 0 ? s : 0f, i == 1 ? s : 0f, i == 2 ? s : 0f); }
        internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        internal static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

        // A sphere-swept segment a-b in world space (a sphere when a == b).
        internal Shape Round(Vector3 a, Vector3 b, float r)
        {
            Vector3 rr = new Vector3(r, r, r);
            return new Shape { a = a, b = b, r = r, min = Min(a, b) - rr, max = Max(a, b) + rr };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = World(center);
            return Round(c, c, radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            int i = direction, j = (i + 1) % 3, k = (i + 2) % 3;
            float r = radius * MaxAbs(C(s, j), C(s, k));
            float half = Math.Max(0f, height * Math.Abs(C(s, i)) * 0.5f - r);
            Vector3 axis = transform.rotation * Axis(i, 1f);
            Vector3 c = World(center);
            return Round(c - axis * half, c + axis * half, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape GetShape()
        {
            // A rotated box is kept as the axis-aligned box around its eight world corners, so
            // overlap and ray tests here see that larger box, while Unity tests the oriented box
            // itself.
            Shape sh = new Shape { box = true };
            for (int n = 0; n < 8; n++)
            {
                Vector3 p = World(center + Mul(size * 0.5f, new Vector3((n & 1) == 0 ? -1 : 1, (n & 2) == 0 ? -1 : 1, (n & 4) == 0 ? -1 : 1)));
                sh.min = n == 0 ? p : Min(sh.min, p);
                sh.max = n == 0 ? p : Max(sh.max, p);
            }
            sh.a = sh.b = (sh.min + sh.max) * 0.5f;
            return sh;
        }
    }

    // A collider's world shape: an AABB (box) or a sphere-swept segment a-b of radius r; min/max is always its AABB.
    internal struct Shape
    {
        public bool box;
        public Vector3 a, b, min, max;
        public float r;

        public bool sphere { get { return !box && a == b; } }

        public Vector3 Closest(Vector3 p)
        {
            if (box) return Collider.Min(Collider.Max(p, min), max);
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Math.Max(0f, Math.Min(1f, Vector3.Dot(p - a, ab) / l));
        }

        // Distance from p to the surface (0 or less inside).
        public float Gap(Vector3 p) { return (p - Closest(p)).magnitude - (box ? 0f : r); }

        public bool Overlaps(Shape o)
        {
            if (sphere) return o.Gap(a) <= r;
            if (o.sphere) return Gap(o.a) <= o.r;
            // Pairs with no plain sphere, such as two capsules or a box and a capsule, are
            // compared by their axis-aligned boxes alone, so this can report contact where Unity's
            // exact shape test would not.
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }

        // Nearest entry of the ray (o, unit d) into the shape; a ray starting inside hits nothing, as in Unity.
        public bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            if (box)
            {
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float oi = Collider.C(o, i), di = Collider.C(d, i), lo = Collider.C(min, i), hi = Collider.C(max, i);
                    if (Math.Abs(di) < 1e-9f)
                    {
                        if (oi < lo || oi > hi) return false;
                        continue;
                    }
                    float ta = (lo - oi) / di, tb = (hi - oi) / di;
                    if (ta > tb) { float x = ta; ta = tb; tb = x; }
                    if (ta > t0) { t0 = ta; n = Collider.Axis(i, di > 0 ? -1f : 1f); }
                    t1 = Math.Min(t1, tb);
                }
                t = t0;
                return t0 <= t1 && t0 >= 0f;
            }
            if (Gap(o) <= 0f) return false;
            t = float.PositiveInfinity;
            HitSphere(a, o, d, ref t);
            HitSphere(b, o, d, ref t);
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            if (l > 1e-12f)
            {
                Vector3 m = o - a;
                Vector3 dp = d - ab * (Vector3.Dot(d, ab) / l), mp = m - ab * (Vector3.Dot(m, ab) / l);
                float A = dp.sqrMagnitude, B = Vector3.Dot(mp, dp), C = mp.sqrMagnitude - r * r, disc = B * B - A * C;
                if (A > 1e-12f && disc >= 0f)
                {
                    float tc = (-B - (float)Math.Sqrt(disc)) / A;
                    float s = Vector3.Dot(o + d * tc - a, ab) / l;
                    if (tc >= 0f && s >= 0f && s <= 1f && tc < t) t = tc;
                }
            }
            if (float.IsPositiveInfinity(t)) return false;
            Vector3 p = o + d * t;
            n = (p - Closest(p)).normalized;
            return true;
        }

        void HitSphere(Vector3 c, Vector3 o, Vector3 d, ref float t)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), disc = b * b - (m.sqrMagnitude - r * r);
            if (disc < 0f) return;
            float th = -b - (float)Math.Sqrt(disc);
            if (th >= 0f && th < t) t = th;
        }
    }
}
