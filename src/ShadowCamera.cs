/*
 * Projected shadows. Start creates a child orthographic camera that renders only the
 * "ShadowCaster" layer into a screen-sized render texture, using the "Xy/ShadowReplace"
 * replacement shader. On the same object, a Projector casts that texture onto the "ShadowReceiver"
 * layer through a new "Xy/ShadowProjector" material. Each frame the camera's GPU projection and
 * world-to-camera matrices are passed to that material, and the camera is moved to a fixed offset
 * from the object tagged "Player". OnDestroy frees the texture and the material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowCamera : MonoBehaviour
{
    Camera ca_Shadow;
    Transform tr_Camera;

    RenderTexture rt_Depth;
    Material mat_Projector;

    Transform tr_FollowPlayer;
    Projector projector;

    Vector3 vec3_FollowForward;

    /// <summary>
    /// Searches by tag on every read until a player is found, then caches it; once that object is
    /// destroyed, Unity's null test makes it search again.
    /// </summary>
    Transform Tr_FollowPlayer
    {
        get
        {
            if (tr_FollowPlayer == null)
            {
                GameObject playerObj = GameObject.FindGameObjectWithTag("Player");

                if (playerObj != null)
                {
                    tr_FollowPlayer = playerObj.transform;
                }
            }

            return tr_FollowPlayer;
        }
    }

    void Start()
    {
        // World-space offset from the player; only the camera's position follows, not its
        // rotation.
        vec3_FollowForward = new Vector3(-5, 10, 8);

        GameObject newCa = new GameObject("Shadow Camera");
        newCa.transform.SetParent(transform);
        newCa.transform.localPosition = Vector3.zero;
        newCa.transform.localScale = Vector3.one;
        newCa.transform.localRotation = Quaternion.identity;

        tr_Camera = newCa.transform;

        // Sized from the screen once at Start; a depth value of 0 gives it no depth buffer.
        rt_Depth = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
        rt_Depth.filterMode = FilterMode.Bilinear;

        ca_Shadow = newCa.AddComponent<Camera>();
        ca_Shadow.orthographic = true;
        ca_Shadow.orthographicSize = 12;
        ca_Shadow.cullingMask = LayerMask.GetMask(new string[] { "ShadowCaster" });
        ca_Shadow.clearFlags = CameraClearFlags.SolidColor;
        // Transparent black background, so pixels with no caster have alpha 0.
        ca_Shadow.backgroundColor = new Color(0, 0, 0, 0);
        ca_Shadow.targetTexture = rt_Depth;
        // Objects are drawn with the replacement subshader whose RenderType tag matches theirs;
        // objects with no match are not drawn.
        ca_Shadow.SetReplacementShader(Shader.Find("Xy/ShadowReplace"), "RenderType");
        // Renders once right away; the enabled camera also keeps rendering into the texture every
        // frame.
        ca_Shadow.Render();

        projector = newCa.AddComponent<Projector>();
        // The projector copies the camera's frustum so the projected texture lines up with what
        // the camera rendered.
        projector.nearClipPlane = ca_Shadow.nearClipPlane;
        projector.farClipPlane = ca_Shadow.farClipPlane;
        projector.fieldOfView = ca_Shadow.fieldOfView;
        projector.aspectRatio = ca_Shadow.aspect;
        projector.orthographic = ca_Shadow.orthographic;
        projector.orthographicSize = ca_Shadow.orthographicSize;
        projector.material = new Material(Shader.Find("Xy/ShadowProjector"));
        mat_Projector = projector.material;
        // ignoreLayers lists layers to skip, so the inverted mask leaves only "ShadowReceiver"
        // receiving the projection.
        projector.ignoreLayers = ~(LayerMask.GetMask(new string[] { "ShadowReceiver" }));
        projector.material.SetTexture("_ShadowTex", rt_Depth);
        SetShader();
    }

    void OnDestroy()
    {
        // Made with new, so they are not freed with the object.
        Destroy(rt_Depth);
        Destroy(mat_Projector);
    }

    void Update()
    {
        SetShader();
        FnPlayerFollow();
    }

    /// <summary>
    /// 设置着色器相关数据
    /// </summary>
    void SetShader()
    {
        Matrix4x4 matrix = GL.GetGPUProjectionMatrix(ca_Shadow.projectionMatrix, false) * ca_Shadow.worldToCameraMatrix;
        // The false argument converts the projection to the platform's GPU conventions for
        // rendering that is not into a render texture; these are sent every frame because the
        // camera moves.
        projector.material.SetMatrix("_ProjCamera_Matrix", GL.GetGPUProjectionMatrix(ca_Shadow.projectionMatrix, false));
        projector.material.SetMatrix("_Wrold2Camera_Matrix", ca_Shadow.worldToCameraMatrix);
    }

    /// <summary>
    /// 玩家跟随
    /// </summary>
    void FnPlayerFollow()
    {
        if (Tr_FollowPlayer == null)
        {
            return;
        }
        tr_Camera.position = vec3_FollowForward + Tr_FollowPlayer.position;
    }
}
