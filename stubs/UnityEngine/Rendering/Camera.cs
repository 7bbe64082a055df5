// Stand-in for UnityEngine's Camera: projection settings and matrices, and the screen <-> world mapping; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
        }

        // No renderer: a replacement shader changes nothing seen.
        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }

        // No pixels are produced; a render request has nothing to draw into.
        public void Render()
        {
        }

        // Camera space looks down -z: the inverse of the camera's placement (position and rotation), z flipped.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 cameraToWorld = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * cameraToWorld.inverse;
            }
        }

        // OpenGL-style clip space (-1..1 in x, y and z), from the orthographic or perspective settings.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float near = nearClipPlane;
                float far = farClipPlane;
                Matrix4x4 m = Matrix4x4.zero;
                if (orthographic)
                {
                    float top = orthographicSize;
                    float right = top * aspect;
                    m.m00 = 1f / right;
                    m.m11 = 1f / top;
                    m.m22 = -2f / (far - near);
                    m.m23 = -(far + near) / (far - near);
                    m.m33 = 1f;
                }
                else
                {
                    float f = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                    m.m00 = f / aspect;
                    m.m11 = f;
                    m.m22 = -(far + near) / (far - near);
                    m.m23 = -2f * far * near / (far - near);
                    m.m32 = -1f;
                }
                return m;
            }
        }

        // World units per screen pixel at the given distance in front of the camera.
        private float WorldPerPixel(float depth)
        {
            if (orthographic)
            {
                return 2f * orthographicSize / pixelHeight;
            }
            return 2f * depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) / pixelHeight;
        }

        // Pixels from the lower-left corner in x and y; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float perPixel = WorldPerPixel(local.z);
            if (perPixel == 0f)
            {
                return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, local.z);
            }
            return new Vector3(local.x / perPixel + pixelWidth * 0.5f, local.y / perPixel + pixelHeight * 0.5f, local.z);
        }
    }
}
