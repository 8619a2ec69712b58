// Stand-in for the Unity engine (UnityEngine): Camera (a simple perspective model, nothing drawn) and Canvas. Not the real engine.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, farClipPlane = 1000f;
        public RenderTexture targetTexture;

        public float aspect => targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Viewport (0..1 across the view) x, y and the depth in front of the camera as z.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z, t = TanHalf;
            return new Vector3(0.5f + 0.5f * v.x / (z * t * aspect), 0.5f + 0.5f * v.y / (z * t), v.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }
}
