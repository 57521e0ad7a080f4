// Stand-in for UnityEngine.GeometryUtility (plain engine stand-in: camera frustum planes and box tests).
using System;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far; normals point into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 pos = t.position;
            Vector3 f = t.forward, r = t.right, u = t.up;
            Plane[] planes = new Plane[6];
            // The planes come only from the transform, fieldOfView or orthographicSize, aspect and
            // the clip distances here; Unity builds them from the camera's projection and
            // world-to-camera matrices, so a custom projection matrix changes Unity's planes but
            // not these.
            if (camera.orthographic)
            {
                float h = camera.orthographicSize;
                float w = h * camera.aspect;
                planes[0] = new Plane(r, pos - r * w);
                planes[1] = new Plane(-r, pos + r * w);
                planes[2] = new Plane(u, pos - u * h);
                planes[3] = new Plane(-u, pos + u * h);
            }
            else
            {
                float h = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float w = h * camera.aspect;
                Vector3 bl = f - r * w - u * h;
                Vector3 br = f + r * w - u * h;
                Vector3 tl = f - r * w + u * h;
                Vector3 tr = f + r * w + u * h;
                planes[0] = SidePlane(bl, tl, f, pos);
                planes[1] = SidePlane(tr, br, f, pos);
                planes[2] = SidePlane(br, bl, f, pos);
                planes[3] = SidePlane(tl, tr, f, pos);
            }
            planes[4] = new Plane(f, pos + f * camera.nearClipPlane);
            planes[5] = new Plane(-f, pos + f * camera.farClipPlane);
            return planes;
        }

        // The plane through the camera and two corner directions, facing into the view.
        static Plane SidePlane(Vector3 a, Vector3 b, Vector3 forward, Vector3 pos)
        {
            Vector3 n = Vector3.Cross(a, b).normalized;
            if (Vector3.Dot(n, forward) < 0f)
                n = -n;
            return new Plane(n, pos);
        }

        // False only when the box lies wholly behind one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                Vector3 far = new Vector3(
                    c.x + (n.x >= 0f ? e.x : -e.x),
                    c.y + (n.y >= 0f ? e.y : -e.y),
                    c.z + (n.z >= 0f ? e.z : -e.z));
                if (p.GetDistanceToPoint(far) < 0f)
                    return false;
            }
            return true;
        }
    }
}
