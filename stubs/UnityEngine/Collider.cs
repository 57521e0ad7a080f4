// Stand-in for UnityEngine.Collider and SphereCollider (plain: every collider is a sphere).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger = false;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The Rigidbody on this GameObject or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get { return gameObject == null ? null : gameObject.GetComponentInParent<Rigidbody>(); }
        }

        // Local centre of the shape, before the transform.
        internal virtual Vector3 LocalCenter
        {
            get { return Vector3.zero; }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(LocalCenter); }
        }

        // The radius of the sphere that stands in for this collider: a unit shape's, scaled.
        internal virtual float WorldRadius
        {
            get { return 0.5f * transform.lossyScale.magnitude; }
        }

        // World axis-aligned box around the stand-in sphere.
        public Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); }
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] Vector3 m_Center = Vector3.zero;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Vector3 LocalCenter
        {
            get { return m_Center; }
        }

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }
}
