// Stand-in for UnityEngine's Physics (queries and a plain impulse world; engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public GameObject gameObject;
        public Transform transform;
        public Vector3 relativeVelocity, impactForceSum;
        public ContactPoint[] contacts;
    }

    // World shape of a collider: an oriented box (axes, half extents) or a sphere.
    internal class Shape
    {
        public bool sphere;
        public Vector3 c, e;
        public float r;
        public Vector3[] ax;
        public Vector3 Extents() { return sphere ? Vector3.one * r : Abs(ax[0]) * e.x + Abs(ax[1]) * e.y + Abs(ax[2]) * e.z; }
        public float Radius { get { return sphere ? r : e.magnitude; } }
        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4, AllLayers = -1;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Friction is one fixed coefficient for every pair, and contacts never bounce; Unity
        /// combines the friction and bounciness of the two colliders' physic materials.
        /// </summary>
        const float Beta = 0.2f, Slop = 0.005f, Touch = 0.01f, Friction = 0.6f;
        const int Iterations = 16;

        class Contact
        {
            public Collider a, b;
            public Rigidbody ba, bb;
            public bool trigger;
            public Vector3 n, p, rel, accT;
            public float d, accN;
        }

        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static Dictionary<(Collider, Collider), Contact> touching = new Dictionary<(Collider, Collider), Contact>();

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add((a, b)); else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static void ResetWorld()
        {
            gravity = new Vector3(0, -9.81f, 0);
            ignored.Clear();
            touching.Clear();
        }

        static bool Usable(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (var b in Engine.LiveComponents<Rigidbody>())
                if (b && b.gameObject.activeInHierarchy) { b.Begin(dt); bodies.Add(b); }

            var cols = new List<Collider>();
            var owners = new List<Rigidbody>();
            foreach (var c in Engine.LiveComponents<Collider>())
            {
                if (!Usable(c)) continue;
                var rb = c.attachedRigidbody;
                if (rb && !rb.detectCollisions) continue;
                cols.Add(c); owners.Add(rb);
            }

            var joints = new List<Joint>();
            var linked = new HashSet<(Rigidbody, Rigidbody)>();
            foreach (var j in Engine.LiveComponents<Joint>())
                if (j && j.gameObject.activeInHierarchy && j.Prepare(dt)) { joints.Add(j); linked.Add((j.body, j.connectedBody)); }

            // Pairs: overlapping triggers (one side has a body) and contacts, including speculative ones ahead of motion.
            var contacts = new List<Contact>();
            var wake = new List<Rigidbody>();
            var shapes = new Shape[cols.Count];
            for (int i = 0; i < cols.Count; i++)
                for (int k = 0; k < cols.Count && (object)owners[i] != null; k++)
                {
                    Rigidbody ra = owners[i], rb = owners[k];
                    if ((object)rb != null && k <= i || ReferenceEquals(ra, rb)) continue;
                    Collider a = cols[i], b = cols[k];
                    bool trig = a.isTrigger || b.isTrigger;
                    float margin = 0;
                    if (!trig)
                    {
                        if (Im(ra) == 0 && Im(rb) == 0) continue;
                        if (ignored.Contains((a, b)) || ignored.Contains((b, a)) || linked.Contains((ra, rb)) || linked.Contains((rb, ra))) continue;
                        margin = 0.02f + (Speed(ra) + Speed(rb)) * dt;
                    }
                    Shape sa = shapes[i] ?? (shapes[i] = a.GetShape()), sb = shapes[k] ?? (shapes[k] = b.GetShape());
                    if ((sa.c - sb.c).magnitude > sa.Radius + sb.Radius + margin) continue;
                    Vector3 n, p;
                    float d;
                    if (!Test(sa, sb, margin, out n, out d, out p) || (trig ? d <= 0 : d < -margin)) continue;
                    var ct = new Contact { a = a, b = b, ba = ra, bb = rb, trigger = trig, n = n, p = p, d = d };
                    if (!trig)
                    {
                        ct.rel = Vel(rb, p) - Vel(ra, p);
                        if (Im(ra) > 0 && rb) wake.Add(rb);
                        if (Im(rb) > 0) wake.Add(ra);
                    }
                    contacts.Add(ct);
                }

            for (int it = 0; it < Iterations; it++)
            {
                foreach (var c in contacts) if (!c.trigger) Solve(c, dt);
                foreach (var j in joints) j.Solve(dt);
            }

            bodies.Sort((x, y) => Depth(x.transform) - Depth(y.transform));
            foreach (var b in bodies) b.End(dt);
            foreach (var j in joints) j.CheckBreak(dt);

            // Messages after the step: Enter/Stay for touching pairs, Exit for pairs gone since the last step.
            var now = new Dictionary<(Collider, Collider), Contact>();
            foreach (var c in contacts)
                if (c.trigger || c.d > -Touch || c.accN > 0) now[(c.a, c.b)] = c;
            var last = touching;
            touching = now;
            foreach (var c in now.Values)
            {
                bool stay = last.Remove((c.a, c.b)) || last.Remove((c.b, c.a));
                Send(c, stay ? "Stay" : "Enter");
            }
            foreach (var c in last.Values)
                if ((Asleep(c.ba) || Asleep(c.bb)) && Usable(c.a) && Usable(c.b)) touching[(c.a, c.b)] = c; else Send(c, "Exit");
            foreach (var b in wake) if (b && !b.isKinematic) b.WakeUp();
        }

        static bool Asleep(Rigidbody b) { return b && b.IsSleeping(); }
        static float Im(Rigidbody b) { return (object)b == null ? 0 : b.im; }
        static float Speed(Rigidbody b) { return Im(b) > 0 ? b.velocity.magnitude : 0; }
        static Vector3 Vel(Rigidbody b, Vector3 p) { return (object)b == null ? Vector3.zero : b.VelAt(p); }
        static float K(Rigidbody b, Vector3 p, Vector3 u) { return (object)b == null ? 0 : b.K(p, u); }
        static int Depth(Transform t) { int d = 0; for (; t != null; t = t.parent) d++; return d; }

        internal static void Push(Rigidbody a, Vector3 pa, Rigidbody b, Vector3 pb, Vector3 j)
        {
            if ((object)a != null) a.Impulse(j, pa);
            if ((object)b != null) b.Impulse(-j, pb);
        }

        // Point constraint along u: relative velocity of the two points along u becomes -bias.
        internal static Vector3 SolvePoint(Rigidbody a, Vector3 pa, Rigidbody b, Vector3 pb, Vector3 u, float bias)
        {
            float k = K(a, pa, u) + K(b, pb, u);
            // Near 0 the direction only meets frozen axes (rounding): no push, not a huge one.
            if (k <= 1e-6f) return Vector3.zero;
            var j = u * (-(Vector3.Dot(Vel(a, pa) - Vel(b, pb), u) + bias) / k);
            Push(a, pa, b, pb, j);
            return j;
        }

        static void Solve(Contact c, float dt)
        {
            Rigidbody a = c.ba, b = c.bb;
            Vector3 n = c.n, p = c.p;
            float k = K(a, p, n) + K(b, p, n);
            if (k <= 0) return;
            float vn = Vector3.Dot(Vel(a, p) - Vel(b, p), n);
            float target = c.d < 0 ? c.d / dt : Beta * Mathf.Max(c.d - Slop, 0) / dt;
            float acc = Mathf.Max(c.accN + (target - vn) / k, 0);
            Push(a, p, b, p, n * (acc - c.accN));
            c.accN = acc;
            var v = Vel(a, p) - Vel(b, p);
            var vt = v - n * Vector3.Dot(v, n);
            float s = vt.magnitude;
            if (s < 1e-6f) return;
            var t = vt / s;
            float kt = K(a, p, t) + K(b, p, t);
            if (kt <= 0) return;
            var f = Vector3.ClampMagnitude(c.accT - t * (s / kt), Friction * c.accN);
            Push(a, p, b, p, f - c.accT);
            c.accT = f;
        }

        static void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                Deliver(c.a, c.ba, "OnTrigger" + phase, c.b);
                Deliver(c.b, c.bb, "OnTrigger" + phase, c.a);
                return;
            }
            var j = c.n * c.accN + c.accT;
            Deliver(c.a, c.ba, "OnCollision" + phase, Make(c.b, c.bb, c.rel, j, c.p, c.n, c.a));
            Deliver(c.b, c.bb, "OnCollision" + phase, Make(c.a, c.ba, -c.rel, -j, c.p, -c.n, c.b));
        }

        static Collision Make(Collider other, Rigidbody body, Vector3 rel, Vector3 j, Vector3 p, Vector3 n, Collider self)
        {
            var go = body ? body.gameObject : other ? other.gameObject : null;
            return new Collision
            {
                collider = other, rigidbody = body, gameObject = go, transform = go ? go.transform : null, relativeVelocity = rel, impactForceSum = j,
                contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } }
            };
        }

        static void Deliver(Collider c, Rigidbody b, string message, object arg)
        {
            if (!c || !c.gameObject) return;
            var go = c.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (b && b.gameObject && b.gameObject != go) b.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // Overlap of two shapes: n points from b to a, d is the depth (negative: gap), p a contact point.
        static bool Test(Shape a, Shape b, float margin, out Vector3 n, out float d, out Vector3 p)
        {
            if (a.sphere && b.sphere)
            {
                var delta = a.c - b.c;
                float dist = delta.magnitude;
                n = dist > 1e-6f ? delta / dist : Vector3.up;
                d = a.r + b.r - dist;
                p = b.c + n * b.r;
                return true;
            }
            if (a.sphere) return BoxSphere(b, a, out n, out d, out p);
            bool r = b.sphere ? BoxSphere(a, b, out n, out d, out p) : BoxBox(a, b, margin, out n, out d, out p);
            if (b.sphere) n = -n;
            return r;
        }

        // n points from the box to the sphere.
        static bool BoxSphere(Shape box, Shape s, out Vector3 n, out float d, out Vector3 p)
        {
            var l = s.c - box.c;
            var q = box.c;
            bool inside = true;
            int best = 0;
            float bestGap = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float x = Vector3.Dot(l, box.ax[i]), e = box.e[i];
                if (Mathf.Abs(x) > e) inside = false;
                q += box.ax[i] * Mathf.Clamp(x, -e, e);
                if (e - Mathf.Abs(x) < bestGap) { bestGap = e - Mathf.Abs(x); best = i; }
            }
            if (inside)
            {
                n = box.ax[best] * Mathf.Sign(Vector3.Dot(l, box.ax[best]));
                d = s.r + bestGap;
                p = s.c + n * bestGap;
                return true;
            }
            var delta = s.c - q;
            float dist = delta.magnitude;
            n = dist > 1e-6f ? delta / dist : Vector3.up;
            d = s.r - dist;
            p = q;
            return true;
        }

        static bool BoxBox(Shape a, Shape b, float margin, out Vector3 n, out float d, out Vector3 p)
        {
            n = Vector3.up; d = float.MaxValue; p = a.c;
            var T = a.c - b.c;
            for (int i = 0; i < 15; i++)
            {
                var L = i < 3 ? a.ax[i] : i < 6 ? b.ax[i - 3] : Vector3.Cross(a.ax[(i - 6) / 3], b.ax[(i - 6) % 3]);
                float len = L.magnitude;
                if (len < 1e-3f) continue;
                L /= len;
                float o = Proj(a, L) + Proj(b, L) - Mathf.Abs(Vector3.Dot(T, L));
                if (o < -margin) return false;
                if (o < d - (i < 6 ? 0 : 0.01f)) { d = o; n = Vector3.Dot(T, L) < 0 ? -L : L; }
            }
            // The deepest corners of each box inside the other (grown by the margin); else the supporting features.
            var sum = Vector3.zero;
            int count = Inside(a, b, margin + Slop, n, ref sum) + Inside(b, a, margin + Slop, -n, ref sum);
            if (count > 0) { p = sum / count; return true; }
            int ca, cb;
            Vector3 pa = Support(a, -n, out ca), pb = Support(b, n, out cb);
            p = ca < cb ? pa : cb < ca ? pb : (pa + pb) * 0.5f;
            return true;
        }

        static Vector3[] Corners(Shape s)
        {
            var v = new Vector3[8];
            for (int i = 0; i < 8; i++)
                v[i] = s.c + s.ax[0] * ((i & 1) != 0 ? s.e.x : -s.e.x) + s.ax[1] * ((i & 2) != 0 ? s.e.y : -s.e.y) + s.ax[2] * ((i & 4) != 0 ? s.e.z : -s.e.z);
            return v;
        }

        static int Inside(Shape a, Shape b, float grow, Vector3 n, ref Vector3 sum)
        {
            var found = new List<Vector3>();
            float deepest = float.MaxValue;
            foreach (var v in Corners(a))
            {
                var l = v - b.c;
                if (Mathf.Abs(Vector3.Dot(l, b.ax[0])) > b.e.x + grow || Mathf.Abs(Vector3.Dot(l, b.ax[1])) > b.e.y + grow || Mathf.Abs(Vector3.Dot(l, b.ax[2])) > b.e.z + grow) continue;
                found.Add(v);
                deepest = Mathf.Min(deepest, Vector3.Dot(v, n));
            }
            int count = 0;
            foreach (var v in found)
                if (Vector3.Dot(v, n) < deepest + 0.02f) { sum += v; count++; }
            return count;
        }

        static float Proj(Shape s, Vector3 L)
        {
            return s.e.x * Mathf.Abs(Vector3.Dot(s.ax[0], L)) + s.e.y * Mathf.Abs(Vector3.Dot(s.ax[1], L)) + s.e.z * Mathf.Abs(Vector3.Dot(s.ax[2], L));
        }

        // Average of the box corners farthest along dir, and how many there are.
        static Vector3 Support(Shape s, Vector3 dir, out int count)
        {
            var v = Corners(s);
            float best = float.MinValue;
            foreach (var x in v) best = Mathf.Max(best, Vector3.Dot(x, dir));
            var sum = Vector3.zero;
            count = 0;
            foreach (var x in v)
                if (Vector3.Dot(x, dir) > best - 0.02f) { sum += x; count++; }
            return sum / count;
        }

        static bool RayShape(Shape s, Vector3 o, Vector3 dir, out float t, out Vector3 n)
        {
            t = 0; n = Vector3.zero;
            if (s.sphere)
            {
                var m = o - s.c;
                float b = Vector3.Dot(m, dir), c = Vector3.Dot(m, m) - s.r * s.r, disc = b * b - c;
                if (c <= 0 || disc < 0 || b > 0) return false;
                t = -b - Mathf.Sqrt(disc);
                n = (o + dir * t - s.c).normalized;
                return true;
            }
            float tmin = float.MinValue, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float oi = Vector3.Dot(o - s.c, s.ax[i]), di = Vector3.Dot(dir, s.ax[i]), e = s.e[i];
                if (Mathf.Abs(di) < 1e-8f) { if (Mathf.Abs(oi) > e) return false; continue; }
                float t1 = (-e - oi) / di, t2 = (e - oi) / di;
                if (Mathf.Min(t1, t2) > tmin) { tmin = Mathf.Min(t1, t2); n = di > 0 ? -s.ax[i] : s.ax[i]; }
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            t = tmin;
            return tmin >= 0;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            foreach (var c in Engine.LiveComponents<Collider>())
            {
                float t;
                Vector3 n;
                if (Usable(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && RayShape(c.GetShape(), origin, dir, out t, out n) && t <= distance)
                    hits.Add(new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c });
            }
            // Hits are sorted nearest first, so RaycastAll returns them in that order; Unity
            // leaves the order of RaycastAll results undefined.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, direction, distance, layerMask).Count > 0; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, direction, distance, layerMask).ToArray(); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var s = new Shape { sphere = true, c = position, r = radius };
            var found = new List<Collider>();
            Vector3 n, p;
            float d;
            foreach (var c in Engine.LiveComponents<Collider>())
                if (Usable(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && Test(c.GetShape(), s, 0, out n, out d, out p) && d > 0) found.Add(c);
            return found.ToArray();
        }
    }
}
