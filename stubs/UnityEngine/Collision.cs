// Stand-in for UnityEngine.Collision and ContactPoint (plain engine stand-in: what Physics.Step reports).
using System;

namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Collider m_ThisCollider;

        public Vector3 point { get { return m_Point; } }
        public Collider thisCollider { get { return m_ThisCollider; } }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Vector3 m_Impulse;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];

        public GameObject gameObject { get { return m_Collider == null ? null : m_Collider.gameObject; } }
        public Vector3 impulse { get { return m_Impulse; } }
        /// <summary>
        /// Returns the stored array itself, while Unity's contacts makes a new array on each read.
        /// </summary>
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
