// Stand-in for UnityEngine.Camera (plain engine stand-in: projections only, no rendering).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] bool m_Orthographic = false;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;

        // The first active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        // Vertical, in degrees.
        public float fieldOfView
        {
            get { return m_FieldOfView; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // Half the view's height at distance z along forward.
        float HalfHeight(float z)
        {
            if (m_Orthographic)
                return m_OrthographicSize;
            return z * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // Viewport: (0,0) bottom-left to (1,1) top-right; z = distance along forward in world units.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float z = Vector3.Dot(d, t.forward);
            float x = Vector3.Dot(d, t.right);
            float y = Vector3.Dot(d, t.up);
            float halfH = HalfHeight(z);
            float halfW = halfH * aspect;
            return new Vector3(0.5f + x / (2f * halfW), 0.5f + y / (2f * halfH), z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float z = position.z;
            float halfH = HalfHeight(z);
            float halfW = halfH * aspect;
            return t.position + t.forward * z
                + t.right * ((position.x - 0.5f) * 2f * halfW)
                + t.up * ((position.y - 0.5f) * 2f * halfH);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        // From the near plane through the viewport point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Transform t = transform;
            if (m_Orthographic)
            {
                Vector3 p = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
                return new Ray(p, t.forward);
            }
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(near, near - t.position);
        }
    }
}
