// Stand-in for UnityEngine.Rigidbody and ForceMode (plain engine stand-in: integrated each fixed step by Physics.Step).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag = 0f;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_IsKinematic = false;
        [SerializeField] float m_MaxAngularVelocity = 7f;
        // Run-time motion state, not part of a prefab.
        [NonSerialized] Vector3 m_Velocity;
        [NonSerialized] Vector3 m_AngularVelocity;
        [NonSerialized] Vector3 m_CenterOfMass;

        // Accumulated since the last step, cleared after it.
        [NonSerialized] Vector3 force;
        [NonSerialized] Vector3 acceleration;
        [NonSerialized] Vector3 velocityChange;
        [NonSerialized] Vector3 torque;
        [NonSerialized] Vector3 angularAcceleration;
        [NonSerialized] Vector3 angularVelocityChange;

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Mathf.Max(value, 1e-7f); }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value; }
        }

        public float angularDrag
        {
            get { return m_AngularDrag; }
            set { m_AngularDrag = value; }
        }

        public bool isKinematic
        {
            // Read-only here, while Unity's isKinematic also has a setter.
            get { return m_IsKinematic; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        // World space, radians per second.
        public Vector3 angularVelocity
        {
            // Read-only here, while Unity lets angularVelocity be set.
            get { return m_AngularVelocity; }
        }

        // Local space.
        public Vector3 centerOfMass
        {
            get { return m_CenterOfMass; }
            set { m_CenterOfMass = value; }
        }

        Vector3 worldCenterOfMass
        {
            get { return transform.TransformPoint(m_CenterOfMass); }
        }

        public Vector3 position
        {
            get { return transform.position; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        // The centre of the attached colliders (local space), or the origin without any.
        public void ResetCenterOfMass()
        {
            Vector3 sum = Vector3.zero;
            int n = 0;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.attachedRigidbody != this)
                    continue;
                sum += transform.InverseTransformPoint(c.WorldCenter);
                n++;
            }
            m_CenterOfMass = n > 0 ? sum / n : Vector3.zero;
        }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
                return;
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: acceleration += f; break;
                case ForceMode.Impulse: velocityChange += f / m_Mass; break;
                case ForceMode.VelocityChange: velocityChange += f; break;
            }
        }

        // Torque uses the mass as a plain scalar inertia.
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
                return;
            switch (mode)
            {
                case ForceMode.Force: torque += t; break;
                case ForceMode.Acceleration: angularAcceleration += t; break;
                case ForceMode.Impulse: angularVelocityChange += t / m_Mass; break;
                case ForceMode.VelocityChange: angularVelocityChange += t; break;
            }
        }

        // Pushes away from the explosion centre; radius 0 applies the full force at any distance.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 origin = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 delta = worldCenterOfMass - origin;
            float dist = delta.magnitude;
            float scale = 1f;
            if (explosionRadius > 0f)
            {
                if (dist > explosionRadius)
                    return;
                scale = 1f - dist / explosionRadius;
            }
            Vector3 dir = dist > 1e-5f ? delta / dist : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass);
        }

        // One fixed step: forces into velocity, drag, then motion.
        internal void Integrate(float dt)
        {
            if (!m_IsKinematic)
            {
                // No gravity is ever added, and there is no useGravity here. In Unity, a
                // non-kinematic body with useGravity on falls each step.
                m_Velocity += (force / m_Mass + acceleration) * dt + velocityChange;
                m_Velocity *= 1f / (1f + m_Drag * dt);
                m_AngularVelocity += (torque / m_Mass + angularAcceleration) * dt + angularVelocityChange;
                m_AngularVelocity *= 1f / (1f + m_AngularDrag * dt);
                if (m_AngularVelocity.magnitude > m_MaxAngularVelocity)
                    m_AngularVelocity = m_AngularVelocity.normalized * m_MaxAngularVelocity;

                Transform t = transform;
                if (m_Velocity != Vector3.zero)
                    t.position += m_Velocity * dt;
                float w = m_AngularVelocity.magnitude;
                if (w > 1e-7f)
                {
                    // Rotate about the centre of mass.
                    Vector3 com = t.TransformPoint(m_CenterOfMass);
                    Quaternion q = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w);
                    t.rotation = q * t.rotation;
                    t.position += com - t.TransformPoint(m_CenterOfMass);
                }
            }
            force = acceleration = velocityChange = Vector3.zero;
            torque = angularAcceleration = angularVelocityChange = Vector3.zero;
        }
    }
}
