// Stands in for UnityEngine's Camera and GL (real projection math, OpenGL conventions as on an
// Android phone), and the phone's camera: DeviceCamera (stand-in only) is the frame the device
// camera sees, read from CAMERA_FRAME at use time or set with SetFrame(path); a black frame when
// none. What the screen and every camera render show is that frame, scaled to their size.
using System;
using System.IO;

namespace UnityEngine
{
    public static class DeviceCamera
    {
        static string setPath, loadedPath;
        static DateTime loadedStamp;
        static Texture2D frame;

        static DeviceCamera() { Engine.Resetting += () => SetFrame(null); }

        // The host's "new camera frame": path of an image file (null: back to CAMERA_FRAME).
        public static void SetFrame(string path) { setPath = path; frame = null; }

        public static Texture2D Frame
        {
            get
            {
                string path = setPath ?? Environment.GetEnvironmentVariable("CAMERA_FRAME");
                DateTime stamp = File.Exists(path ?? "") ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                if (frame == null || path != loadedPath || stamp != loadedStamp)
                {
                    frame = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
                    if (stamp != DateTime.MinValue) frame.LoadImage(File.ReadAllBytes(path));
                    loadedPath = path; loadedStamp = stamp;
                }
                return frame;
            }
        }

        internal static byte[] Scaled(int w, int h)
        {
            Texture2D f = Frame;
            return Texture2D.Resample(f.pixels, f.width, f.height, w, h);
        }
    }

    public class Camera : Behaviour
    {
        float? fixedAspect;

        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        internal int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        internal int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect
        {
            get { return fixedAspect ?? (float)pixelWidth / Math.Max(pixelHeight, 1); }
            set { fixedAspect = value; }
        }

        // The enabled camera tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera[] cams = FindObjectsOfType<Camera>();
                foreach (Camera c in cams) if (c.CompareTag("MainCamera")) return c;
                return cams.Length > 0 ? cams[0] : null;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
        }

        // World to camera space: the camera looks down -z (OpenGL); scale plays no part.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                return Matrix4x4.Scale(new Vector3(1, 1, -1)) *
                       Matrix4x4.Inverse(Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one));
            }
        }

        // Screen pixels from the bottom left; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = worldToCameraMatrix.MultiplyPoint(position);
            Vector4 clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1);
            return new Vector3((clip.x / clip.w + 1) * 0.5f * pixelWidth, (clip.y / clip.w + 1) * 0.5f * pixelHeight, -cam.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float d = position.z;
            Matrix4x4 p = projectionMatrix;
            Vector4 clip = new Vector4((position.x / pixelWidth * 2 - 1) * d, (position.y / pixelHeight * 2 - 1) * d,
                                       -p.m22 * d + p.m23, d);
            Vector4 cam = Matrix4x4.Inverse(p) * clip;
            return Matrix4x4.Inverse(worldToCameraMatrix).MultiplyPoint(new Vector3(cam.x, cam.y, cam.z) / cam.w);
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }

        // Draws the device camera's frame into the target texture (to the screen when there is none).
        public void Render()
        {
            if (targetTexture != null) targetTexture.pixels = DeviceCamera.Scaled(targetTexture.width, targetTexture.height);
        }
    }

    public static class GL
    {
        // OpenGL ES: the GPU takes the projection matrix as it is.
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }
}
