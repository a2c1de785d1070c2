// Stand-in for Unity's Camera (engine not available here): holds its settings and projects screen points; draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera s_Main;
        float m_Aspect = -1f;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int eventMask = -1;

        // Unity picks the camera tagged MainCamera; here the host may name it, else the first enabled active camera.
        public static Camera main
        {
            get
            {
                if (s_Main && s_Main.enabled && s_Main.gameObject.activeInHierarchy) return s_Main;
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c && c.enabled && c.gameObject.activeInHierarchy) return c;
                return null;
            }
            set { s_Main = value; }
        }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
            set { m_Aspect = value; }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Transform t = transform;
            Vector3 f = t.rotation * Vector3.forward, u = t.rotation * Vector3.up, r = t.rotation * Vector3.right;
            float sx = pos.x / Screen.width * 2f - 1f, sy = pos.y / Screen.height * 2f - 1f;
            if (orthographic)
                return new Ray(t.position + r * (sx * orthographicSize * aspect) + u * (sy * orthographicSize) + f * nearClipPlane, f);
            float tv = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 d = f + r * (sx * tv * aspect) + u * (sy * tv);
            return new Ray(t.position + d * nearClipPlane, d);
        }
    }
}
