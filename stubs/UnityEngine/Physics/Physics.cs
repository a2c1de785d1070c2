// Stand-in for Unity's Physics, RaycastHit, Collision and LayerMask (engine not available here): queries on collider shapes and trigger/collision messages each fixed step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Carries only collider, point, normal, distance and transform; Unity's RaycastHit also
    /// exposes rigidbody, triangle index and texture coordinates, which this stub lacks.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// Holds only the other collider; Unity's Collision also gives contacts, relativeVelocity and
    /// impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask m) { return m.m_Mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { m_Mask = i }; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
        // Unity's default. The game's scenes had a floor this stand-in does not build: a host without one sets Vector3.zero.
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly int[] ignored = new int[32];
        static Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();

        // The project's layer collision matrix (it acts on contacts, not on queries).
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
            else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignored[layer1] & (1 << layer2)) != 0; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float l = direction.magnitude;
            if (l == 0f) return false;
            direction = direction / l;
            bool any = false;
            foreach (Collider c in Live(layerMask))
            {
                float t;
                Vector3 n;
                if (c.GetShape().Ray(origin, direction, out t, out n) && t <= distance && (!any || t < hitInfo.distance))
                {
                    any = true;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + direction * t, normal = n };
                }
            }
            return any;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Raycast(ray.origin, ray.direction, out h, distance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Raycast(start, end - start, out h, (end - start).magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Live(layerMask).FindAll(c => c.GetShape().Gap(position) <= radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        static List<Collider> Live(int mask)
        {
            List<Collider> l = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = o as Collider;
                if ((object)c != null && c.live && (mask & (1 << c.gameObject.layer)) != 0) l.Add(c);
            }
            return l;
        }

        // One physics step, after FixedUpdate: moves the bodies, then sends the contact messages.
        internal static void Simulate(float dt)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                Rigidbody r = o as Rigidbody;
                if ((object)r != null && r && r.gameObject.activeInHierarchy) r.Step(dt);
            }
            List<Collider> cols = Live(AllLayers);
            int count = cols.Count;
            Shape[] shapes = new Shape[count];
            Rigidbody[] bodies = new Rigidbody[count];
            for (int i = 0; i < count; i++) { shapes[i] = cols[i].GetShape(); bodies[i] = cols[i].attachedRigidbody; }
            Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
            for (int i = 0; i < count; i++)
                for (int j = i + 1; j < count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Unity's matrix: triggers need a body on one side, collisions a non-kinematic one; one body's own colliders never meet.
                    if (trigger ? ra == null && rb == null : (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (object.ReferenceEquals(ra, rb) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!shapes[i].Overlaps(shapes[j]) || !a.live || !b.live) continue;
                    Pair p = new Pair(a, b);
                    bool was = touching.ContainsKey(p);
                    now[p] = trigger;
                    if (trigger)
                    {
                        Send(a, was ? "OnTriggerStay" : "OnTriggerEnter", b);
                        Send(b, was ? "OnTriggerStay" : "OnTriggerEnter", a);
                        continue;
                    }
                    Separate(shapes[i], shapes[j], ra, rb);
                    // A collision that goes on gets nothing more here, and nothing when it parts:
                    // Unity sends OnCollisionStay each step and OnCollisionExit, which this stub
                    // never sends, since only pairs stored as triggers reach the exit loop below.
                    if (was) continue;
                    Send(a, "OnCollisionEnter", new Collision { collider = b });
                    Send(b, "OnCollisionEnter", new Collision { collider = a });
                }
            foreach (KeyValuePair<Pair, bool> e in touching)
                if (e.Value && !now.ContainsKey(e.Key))
                {
                    Send(e.Key.a, "OnTriggerExit", e.Key.b);
                    Send(e.Key.b, "OnTriggerExit", e.Key.a);
                }
            touching = now;
        }

        // To the collider's object and, when it is another one, to its body's object; never to a destroyed or inactive one.
        static void Send(Collider c, string message, object arg)
        {
            if (!c || !c.gameObject.activeInHierarchy) return;
            c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody r = c.attachedRigidbody;
            if (r && r.gameObject != c.gameObject && r.gameObject.activeInHierarchy) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // A simple push-out of the non-kinematic bodies along the contact normal, cancelling the velocity into it.
        static void Separate(Shape sa, Shape sb, Rigidbody ra, Rigidbody rb)
        {
            Vector3 n;
            float depth;
            if (sa.sphere || sb.sphere)
            {
                Vector3 pa = sa.sphere ? sa.a : sa.Closest(sb.a), pb = sb.sphere ? sb.a : sb.Closest(sa.a);
                n = (pb - pa).normalized;
                if (n == Vector3.zero) n = Vector3.up;
                depth = -(sa.sphere ? sb.Gap(sa.a) - sa.r : sa.Gap(sb.a) - sb.r);
            }
            else
            {
                n = Vector3.zero;
                depth = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float up = Collider.C(sa.max, i) - Collider.C(sb.min, i), down = Collider.C(sb.max, i) - Collider.C(sa.min, i);
                    if (Math.Min(up, down) < depth) { depth = Math.Min(up, down); n = Collider.Axis(i, up < down ? 1f : -1f); }
                }
            }
            // No friction, bounce or spin is applied, unlike Unity's solver; when both bodies
            // move, each takes half the push.
            bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
            float share = da && db ? 0.5f : 1f;
            if (da) { ra.transform.position -= n * depth * share; ra.v -= n * Math.Max(0f, Vector3.Dot(ra.v, n)); }
            if (db) { rb.transform.position += n * depth * share; rb.v -= n * Math.Min(0f, Vector3.Dot(rb.v, n)); }
        }

        struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) { return object.ReferenceEquals(a, o.a) && object.ReferenceEquals(b, o.b) || object.ReferenceEquals(a, o.b) && object.ReferenceEquals(b, o.a); }
            public override bool Equals(object o) { return o is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }
    }
}
