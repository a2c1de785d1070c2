// Stand-in for Unity's Rigidbody and ForceMode (engine not available here): a point body moved by Physics.Simulate each fixed step.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        internal Vector3 v, accel;
        /// <summary>
        /// Set only by Sleep(); Unity also puts a slow body to sleep by itself, which never happens
        /// here.
        /// </summary>
        bool sleeping;

        public Vector3 velocity { get { return v; } set { v = value; sleeping = false; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Turns at once; Unity's MoveRotation takes effect during the next physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public bool IsSleeping() { return sleeping; }
        public void Sleep() { v = accel = Vector3.zero; sleeping = true; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            if (mode == ForceMode.Force) accel += force / mass;
            else if (mode == ForceMode.Acceleration) accel += force;
            else if (mode == ForceMode.Impulse) v += force / mass;
            else v += force;
        }

        // Force falls off linearly to zero at radius; upwardsModifier lowers the explosion point, lifting the push.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            d.y += upwardsModifier;
            AddForce((d.sqrMagnitude > 0f ? d.normalized : Vector3.up) * explosionForce * k, mode);
        }

        internal void Step(float dt)
        {
            Vector3 a = accel;
            accel = Vector3.zero;
            if (isKinematic || sleeping) return;
            if (useGravity) a += Physics.gravity;
            v += a * dt;
            if (drag > 0f) v *= Math.Max(0f, 1f - drag * dt);
            transform.position += v * dt;
        }
    }
}
