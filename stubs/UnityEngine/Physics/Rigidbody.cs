// Stand-in for Unity's Rigidbody and ForceMode (UnityEngine): moved by Physics.Simulate each fixed step, no contact response.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        Vector3 accel, angAccel;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Sets the transform at once here, while Unity's MovePosition and MoveRotation apply the
        /// move during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion q) => transform.rotation = q;

        // Torque uses the mass as the inertia about every axis.
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => Add(ref accel, ref velocity, f, mode);
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => Add(ref angAccel, ref angularVelocity, t, mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) =>
            AddTorque(transform.TransformDirection(new Vector3(x, y, z)), mode);

        public void AddForceAtPosition(Vector3 f, Vector3 at, ForceMode mode = ForceMode.Force)
        {
            // The lever arm is measured from the transform position here, while Unity measures it
            // from the body's centre of mass.
            Vector3 r = at - position;
            AddForce(f, mode);
            AddTorque(new Vector3(r.y * f.z - r.z * f.y, r.z * f.x - r.x * f.z, r.x * f.y - r.y * f.x), mode);
        }

        public void AddExplosionForce(float force, Vector3 at, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = position - (at - Vector3.up * upwardsModifier);
            float dist = d.magnitude;
            if (radius > 0 && dist > radius) return;
            AddForce(d.normalized * (force * (radius > 0 ? 1 - dist / radius : 1)), mode);
        }

        void Add(ref Vector3 acc, ref Vector3 vel, Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) f /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) acc += f; else vel += f;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                if (useGravity) accel += Physics.gravity;
                velocity = (velocity + accel * dt) * Mathf.Clamp01(1 - drag * dt);
                angularVelocity = (angularVelocity + angAccel * dt) * Mathf.Clamp01(1 - angularDrag * dt);
                if (angularVelocity.magnitude > 7) angularVelocity = angularVelocity.normalized * 7;
                transform.position += velocity * dt;
                float w = angularVelocity.magnitude;
                if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * 57.29578f, angularVelocity / w) * transform.rotation;
            }
            accel = angAccel = Vector3.zero;
        }
    }
}
