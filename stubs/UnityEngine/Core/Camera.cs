// Stand-in for Unity's Camera (engine stand-in, stubs/UnityEngine): nothing is drawn, but the projections
// between world, viewport and screen are real (perspective and orthographic, looking down local +Z); a
// target texture only sets the pixel size the camera works in.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public int eventMask = -1;
        public bool allowHDR = true;
        public bool allowMSAA = true;
        public bool useOcclusionCulling = true;
        public int targetDisplay;

        /// <summary>How many times Render was called: nothing is drawn, the target keeps its blank pixels.</summary>
        public int RenderCount { get; private set; }

        /// <summary>
        /// This stub gives the main camera here; in Unity, current is the camera that is rendering
        /// right now and is null outside rendering callbacks.
        /// </summary>
        public static Camera current => main;

        public static int allCamerasCount => allCameras.Length;

        public void Render() => RenderCount++;

        /// <summary>
        /// Empty because aspect in this stub is always worked out from the pixel rect and cannot be
        /// set, unlike Unity's settable aspect, so there is nothing to reset.
        /// </summary>
        public void ResetAspect() { }

        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;

        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        public Matrix4x4 projectionMatrix
        {
            get => orthographic
                ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
                : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            // The set value is dropped, so the matrix always follows the fields above; in Unity a
            // set projection stays in use until ResetProjectionMatrix is called.
            set { }
        }

        public static Camera main => Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.CompareTag("MainCamera")).OrderBy(c => c.depth).FirstOrDefault();

        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

        /// <summary>The part of the screen (or of the target texture, when set) the camera draws to.</summary>
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public int pixelWidth => (int)pixelRect.width;

        public int pixelHeight => (int)pixelRect.height;

        public float aspect => pixelRect.height == 0 ? 1f : pixelRect.width / pixelRect.height;

        float HalfHeightAt(float distance) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformDirection(position - transform.position);
            float half = HalfHeightAt(local.z);
            if (half == 0) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (half * aspect) * 0.5f, 0.5f + local.y / half * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float half = HalfHeightAt(viewport.z);
            var local = new Vector3((viewport.x - 0.5f) * 2f * half * aspect, (viewport.y - 0.5f) * 2f * half, viewport.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 viewport)
        {
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane)), transform.forward);
            var far = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
