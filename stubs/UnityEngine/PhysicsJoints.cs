// Stand-in for UnityEngine's joints (engine not available here).
using System;

namespace UnityEngine
{
    public enum ConfigurableJointMotion { Locked, Limited, Free }

    // Holds its body at the pose it had relative to the connected body (or the world) when first simulated.
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, axis = Vector3.right;
        public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity;

        internal Rigidbody body;
        Rigidbody capturedFor;
        bool captured, broken;
        Vector3 localB, pa, pb, lin, ang, angErr;
        Quaternion relRot;
        Vector3[] linAxes = new Vector3[3], angAxes;

        // 0: point (ball), 1: point and axis (hinge), 2: point and rotation (fixed).
        internal virtual int Kind { get { return 2; } }
        internal virtual Vector3 Offset { get { return Vector3.zero; } }
        internal virtual bool Frees(int linearAxis) { return false; }

        Quaternion BRot { get { return connectedBody ? connectedBody.transform.rotation : Quaternion.identity; } }
        Vector3 BPoint(Vector3 l) { return connectedBody ? connectedBody.transform.TransformPoint(l) : l; }

        internal bool Prepare(float dt)
        {
            body = GetComponent<Rigidbody>();
            if (broken || !body || (object)connectedBody != null && (!connectedBody || !connectedBody.gameObject.activeInHierarchy)) return false;
            var t = transform;
            pa = t.TransformPoint(anchor);
            if (!captured || !ReferenceEquals(capturedFor, connectedBody))
            {
                captured = true;
                capturedFor = connectedBody;
                localB = connectedBody ? connectedBody.transform.InverseTransformPoint(pa) : pa;
                relRot = Quaternion.Inverse(BRot) * t.rotation;
            }
            var target = BRot * relRot;
            pb = BPoint(localB) + target * Offset;
            linAxes[0] = target * Vector3.right; linAxes[1] = target * Vector3.up; linAxes[2] = target * Vector3.forward;
            lin = ang = Vector3.zero;
            angAxes = null;
            if (Kind == 2)
            {
                var q = target * Quaternion.Inverse(t.rotation);
                angErr = new Vector3(q.x, q.y, q.z) * (q.w < 0 ? -2 : 2);
                angAxes = new[] { Vector3.right, Vector3.up, Vector3.forward };
            }
            else if (Kind == 1)
            {
                Vector3 a = t.rotation * axis.normalized, b = target * axis.normalized;
                angErr = Vector3.Cross(a, b);
                var u = Vector3.Cross(a, Mathf.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
                angAxes = new[] { u, Vector3.Cross(a, u) };
            }
            return true;
        }

        internal void Solve(float dt)
        {
            var b = connectedBody;
            for (int i = 0; i < 3; i++)
                if (!Frees(i)) lin += Physics.SolvePoint(body, pa, b, pb, linAxes[i], 0.2f * Vector3.Dot(pa - pb, linAxes[i]) / dt);
            if (angAxes == null) return;
            foreach (var u in angAxes)
            {
                float k = Vector3.Dot(u, body.IinvW(u)) + (b ? Vector3.Dot(u, b.IinvW(u)) : 0);
                if (k <= 1e-6f) continue;
                float w = Vector3.Dot(body.AngVel - (b ? b.AngVel : Vector3.zero), u);
                var j = u * ((0.2f * Vector3.Dot(angErr, u) / dt - w) / k);
                body.angularVelocity += body.IinvW(j);
                if (b) b.angularVelocity -= b.IinvW(j);
                ang += j;
            }
        }

        internal void CheckBreak(float dt)
        {
            float force = lin.magnitude / dt;
            if (force <= breakForce && ang.magnitude / dt <= breakTorque) return;
            broken = true;
            gameObject.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
            Destroy(this);
        }
    }

    public class FixedJoint : Joint { }
    public class HingeJoint : Joint { internal override int Kind { get { return 1; } } }
    /// <summary>
    /// This joint holds only the anchor point and leaves rotation free, whereas Unity's
    /// CharacterJoint also applies twist and swing limits.
    /// </summary>
    public class CharacterJoint : Joint { internal override int Kind { get { return 0; } } }

    public class ConfigurableJoint : Joint
    {
        /// <summary>
        /// Every motion starts as Locked here, while a new ConfigurableJoint in Unity starts with
        /// every motion set to Free.
        /// </summary>
        public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
        public Vector3 targetPosition;

        /// <summary>
        /// If any angular axis is not Locked, all three rotations are left free, whereas Unity
        /// frees or limits each rotational axis separately.
        /// </summary>
        internal override int Kind { get { return angularXMotion == 0 && angularYMotion == 0 && angularZMotion == 0 ? 2 : 0; } }
        internal override Vector3 Offset { get { return targetPosition; } }
        internal override bool Frees(int i) { return (i == 0 ? xMotion : i == 1 ? yMotion : zMotion) == ConfigurableJointMotion.Free; }
    }
}
