// Stand-in for UnityEngine.Camera and CameraClearFlags: keeps its settings and projects between world, viewport and
// screen from its transform (looking along +Z), fieldOfView / orthographicSize and the pixel size. Draws nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        bool aspectSet;
        float aspectValue;
        public float aspect
        {
            get => aspectSet ? aspectValue : pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f;
            set { aspectValue = value; aspectSet = true; }
        }
        public void ResetAspect() => aspectSet = false;

        public Rect pixelRect
        {
            get
            {
                bool rt = targetTexture != null;
                float w = rt ? targetTexture.width : Screen.width, h = rt ? targetTexture.height : Screen.height;
                var r = rect;
                float x0 = Mathf.Clamp01(r.x), y0 = Mathf.Clamp01(r.y), x1 = Mathf.Clamp01(r.x + r.width), y1 = Mathf.Clamp01(r.y + r.height);
                return new Rect(x0 * w, y0 * h, Math.Max(0f, x1 - x0) * w, Math.Max(0f, y1 - y0) * h);
            }
        }
        public int pixelWidth => (int)Math.Round(pixelRect.width);
        public int pixelHeight => (int)Math.Round(pixelRect.height);

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public static Camera current => null;

        /// <summary>
        /// The body is empty here, so calling Render draws nothing and leaves targetTexture
        /// unchanged, unlike Unity, where Render draws the camera's view into its target.
        /// </summary>
        public void Render() { }

        // ---- projections (camera space: +Z forward, the transform's scale is ignored)
        Vector3 ToLocal(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;
        float HalfHeightAt(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z);
            return ToWorld(new Vector3((position.x * 2f - 1f) * hh * aspect, (position.y * 2f - 1f) * hh, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = ToLocal(position);
            float hh = orthographic ? orthographicSize : HalfHeightAt(Math.Abs(l.z) < 1e-7f ? 1e-7f : l.z);
            if (Math.Abs(hh) < 1e-12f) hh = 1e-12f;
            return new Vector3((l.x / (hh * aspect) + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width > 0 ? (position.x - r.x) / r.width : 0f, r.height > 0 ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        // Rays start on the near plane.
        public Ray ViewportPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var dir = orthographic ? transform.forward : ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
