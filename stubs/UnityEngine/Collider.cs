// Stand-in for UnityEngine.Collider, SphereCollider, BoxCollider, CapsuleCollider and MeshCollider (plain: every collider is a sphere).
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

        // Local centre and size of the shape, before the transform.
        internal virtual Vector3 LocalCenter
        {
            get { return Vector3.zero; }
        }

        internal virtual Vector3 LocalSize
        {
            get { return Vector3.one; }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(LocalCenter); }
        }

        // The radius of the sphere that stands in for this collider.
        internal virtual float WorldRadius
        {
            get { return 0.5f * Vector3.Scale(LocalSize, transform.lossyScale).magnitude; }
        }

        // World axis-aligned box around the rotated, scaled shape.
        public virtual Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 half = Vector3.Scale(LocalSize, t.lossyScale) * 0.5f;
                Quaternion r = t.rotation;
                Vector3 ax = r * new Vector3(half.x, 0f, 0f);
                Vector3 ay = r * new Vector3(0f, half.y, 0f);
                Vector3 az = r * new Vector3(0f, 0f, half.z);
                Vector3 ext = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(WorldCenter, ext * 2f);
            }
        }

        // The point of the stand-in sphere nearest to the given point (the point itself when inside).
        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 d = position - c;
            return d.magnitude <= r ? position : c + d.normalized * r;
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

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        internal override Vector3 LocalCenter
        {
            get { return m_Center; }
        }

        internal override Vector3 LocalSize
        {
            get { return Vector3.one * (2f * m_Radius); }
        }

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] Vector3 m_Center = Vector3.zero;

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        internal override Vector3 LocalCenter
        {
            get { return m_Center; }
        }

        internal override Vector3 LocalSize
        {
            get { return m_Size; }
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        // 0 = X, 1 = Y, 2 = Z.
        [SerializeField] int m_Direction = 1;
        [SerializeField] Vector3 m_Center = Vector3.zero;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public int direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        internal override Vector3 LocalCenter
        {
            get { return m_Center; }
        }

        internal override Vector3 LocalSize
        {
            get
            {
                float d = 2f * m_Radius;
                float h = Mathf.Max(m_Height, d);
                return new Vector3(m_Direction == 0 ? h : d, m_Direction == 1 ? h : d, m_Direction == 2 ? h : d);
            }
        }

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return Mathf.Max(m_Radius, m_Height * 0.5f) * scale;
            }
        }
    }

    // A unit mesh scaled by the transform.
    public class MeshCollider : Collider
    {
    }
}
