// Stand-in for Unity's Camera (UnityEngine): orthographic camera mapping world units to the screen around its position.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main { get { Camera[] all = FindObjectsOfType<Camera>(); return System.Array.Find(all, c => c.tag == "MainCamera") ?? (all.Length > 0 ? all[0] : null); } }

        public float orthographicSize { get; set; } = 1f;
        public float depth { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Viewport (0..1) <-> world: the camera shows orthographicSize world units above and below its position.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
    }
}
