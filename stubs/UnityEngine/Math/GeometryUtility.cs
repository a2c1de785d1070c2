// Stand-in for Unity's GeometryUtility (engine not available here): camera frustum planes and box-against-planes tests.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        // Planes in Unity's order (left, right, bottom, top, near, far), normals pointing into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            // Planes come only from the transform, field of view or size, aspect and clip
            // distances; Unity uses the camera's projection and view matrices, so a custom
            // projection counts there.
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.rotation * Vector3.forward, u = t.rotation * Vector3.up, r = t.rotation * Vector3.right;
            Plane[] planes = new Plane[6];
            if (camera.orthographic)
            {
                float h = camera.orthographicSize, w = h * camera.aspect;
                planes[0] = new Plane(r, p - r * w);
                planes[1] = new Plane(-r, p + r * w);
                planes[2] = new Plane(u, p - u * h);
                planes[3] = new Plane(-u, p + u * h);
            }
            else
            {
                float tv = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), th = tv * camera.aspect;
                planes[0] = new Plane(r + f * th, p);
                planes[1] = new Plane(-r + f * th, p);
                planes[2] = new Plane(u + f * tv, p);
                planes[3] = new Plane(-u + f * tv, p);
            }
            planes[4] = new Plane(f, p + f * camera.nearClipPlane);
            planes[5] = new Plane(-f, p + f * camera.farClipPlane);
            return planes;
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane pl in planes)
            {
                Vector3 n = pl.normal;
                float radius = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (pl.GetDistanceToPoint(c) + radius < 0f) return false;
            }
            return true;
        }
    }
}
