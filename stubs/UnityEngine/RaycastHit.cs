// Stand-in for UnityEngine.RaycastHit (plain engine stand-in: a hit on a collider's sphere).
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }

        // The Rigidbody's transform when there is one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Collider == null)
                    return null;
                Rigidbody r = m_Collider.attachedRigidbody;
                return r != null ? r.transform : m_Collider.transform;
            }
        }
    }
}
