// Stand-in for UnityEngine's Rigidbody and colliders (engine not available here).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool useGravity = true, isKinematic, detectCollisions = true;
        public Vector3 velocity, angularVelocity;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;

        bool sleeping, comSet, inertiaSet, autoDone;
        Vector3 com, inertia, unitInertia = Vector3.one / 6f;
        // Step state: inverse mass (0 when not simulated), world centre of mass and rotation at step start.
        internal float im;
        internal Vector3 wcom;
        internal Quaternion rot;

        public Vector3 centerOfMass { get { Auto(); return com; } set { com = value; comSet = true; } }
        public Vector3 inertiaTensor { get { Auto(); return inertiaSet ? inertia : unitInertia * mass; } set { inertia = value; inertiaSet = true; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        /// <summary>
        /// Bodies fall asleep only through this call here, whereas Unity also puts a body to sleep
        /// on its own once its energy stays below the sleep threshold.
        /// </summary>
        public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
        /// <summary>
        /// This sets the transform at once, whereas Unity moves the body to the new position during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForceAtPosition(f, worldCenterOfMass, mode); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(f), mode); }
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(t), mode); }

        public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic || f == Vector3.zero) return;
            sleeping = false;
            // Everything becomes an impulse applied now (continuous modes over one fixed step).
            var j = f * (mode == ForceMode.Force ? Time.fixedDeltaTime : mode == ForceMode.Acceleration ? mass * Time.fixedDeltaTime : mode == ForceMode.VelocityChange ? mass : 1);
            // Velocity read right after an AddForce call already includes the change, whereas in
            // Unity added forces show up in velocity only after the next simulation step.
            velocity += MaskP(j / mass);
            angularVelocity += InvInertia(Vector3.Cross(p - worldCenterOfMass, j), transform.rotation);
        }

        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic || t == Vector3.zero) return;
            sleeping = false;
            if (mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange)
                angularVelocity += MaskR(mode == ForceMode.Acceleration ? t * Time.fixedDeltaTime : t);
            else
                angularVelocity += InvInertia(mode == ForceMode.Force ? t * Time.fixedDeltaTime : t, transform.rotation);
        }

        public void AddExplosionForce(float force, Vector3 pos, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            var d = worldCenterOfMass - (pos - Vector3.up * upwardsModifier);
            float dist = d.magnitude;
            if (radius > 0 && dist > radius) return;
            AddForce((dist > 1e-4f ? d / dist : Vector3.up) * force * (radius > 0 ? 1 - dist / radius : 1), mode);
        }

        // Centre of mass and inertia from the body's own solid colliders unless the script set them.
        void Auto()
        {
            if (autoDone) return;
            Vector3 min = Vector3.one * float.MaxValue, max = -min;
            foreach (var c in GetComponentsInChildren<Collider>())
            {
                if (c.isTrigger || c.attachedRigidbody != this) continue;
                var s = c.GetShape();
                min = Vector3.Min(min, s.c - s.Extents());
                max = Vector3.Max(max, s.c + s.Extents());
            }
            if (min.x > max.x) return;
            autoDone = true;
            // The centre is taken as the middle of the combined bounds of all solid colliders,
            // whereas Unity weights each collider shape by its volume, so an uneven layout of
            // colliders gives a different centre of mass here.
            if (!comSet) com = transform.InverseTransformPoint((min + max) * 0.5f);
            var z = max - min;
            unitInertia = new Vector3(z.y * z.y + z.z * z.z, z.x * z.x + z.z * z.z, z.x * z.x + z.y * z.y) / 12f + Vector3.one * 1e-4f;
        }

        Vector3 Mask(Vector3 v, int flags)
        {
            int c = (int)constraints;
            return new Vector3((c & flags) != 0 ? 0 : v.x, (c & flags * 2) != 0 ? 0 : v.y, (c & flags * 4) != 0 ? 0 : v.z);
        }
        internal Vector3 MaskP(Vector3 v) { return Mask(v, 2); }
        internal Vector3 MaskR(Vector3 v) { return Mask(v, 16); }

        internal Vector3 InvInertia(Vector3 x, Quaternion q)
        {
            var l = Quaternion.Inverse(q) * x;
            var I = inertiaTensor;
            return MaskR(q * new Vector3(l.x / I.x, l.y / I.y, l.z / I.z));
        }

        // Step helpers: all are zero for a body that is not simulated this step (static, kinematic, asleep).
        internal bool Dynamic { get { return !isKinematic && !sleeping && gameObject.activeInHierarchy; } }
        internal Vector3 VelAt(Vector3 p) { return im > 0 ? velocity + Vector3.Cross(angularVelocity, p - wcom) : Vector3.zero; }
        internal Vector3 AngVel { get { return im > 0 ? angularVelocity : Vector3.zero; } }
        internal Vector3 IinvW(Vector3 x) { return im > 0 ? InvInertia(x, rot) : Vector3.zero; }
        internal float K(Vector3 p, Vector3 u)
        {
            if (im == 0) return 0;
            var r = p - wcom;
            return im * Vector3.Dot(MaskP(u), u) + Vector3.Dot(Vector3.Cross(IinvW(Vector3.Cross(r, u)), r), u);
        }
        internal void Impulse(Vector3 j, Vector3 p)
        {
            if (im == 0) return;
            velocity += MaskP(j * im);
            angularVelocity += IinvW(Vector3.Cross(p - wcom, j));
        }

        internal void Begin(float dt)
        {
            rot = transform.rotation;
            wcom = transform.TransformPoint(centerOfMass);
            im = Dynamic && mass > 0 ? 1 / mass : 0;
            if (im == 0) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity = MaskP(velocity * Mathf.Clamp01(1 - drag * dt));
            angularVelocity = MaskR(angularVelocity * Mathf.Clamp01(1 - angularDrag * dt));
        }

        internal void End(float dt)
        {
            if (im == 0) return;
            im = 0;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
            float w = angularVelocity.magnitude;
            var t = transform;
            t.rotation = w > 1e-7f ? Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * rot : rot;
            t.position += wcom + velocity * dt - t.TransformPoint(com);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var b = t.GetComponent<Rigidbody>();
                    if (b) return b;
                }
                return null;
            }
        }

        internal virtual Shape GetShape() { return new Shape { sphere = true, c = transform.position }; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal override Shape GetShape()
        {
            var t = transform;
            var q = t.rotation;
            var s = Vector3.Scale(size, t.lossyScale) * 0.5f;
            return new Shape { c = t.TransformPoint(center), ax = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward }, e = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            var s = transform.lossyScale;
            return new Shape { sphere = true, c = transform.TransformPoint(center), r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))) };
        }
    }
}
