/*
 * Spins its RectTransform around Z at mSpeed degrees per second on unscaled time, so it keeps
 * turning while Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI沿着Z轴旋转
/// </summary>
public class UIRotationZ : MonoBehaviour
{
    [SerializeField]
    private float mSpeed = 100f; //旋转速度

    private RectTransform selfRect;

    private void Awake()
    {
        selfRect = GetComponent<RectTransform>();
    }

    private void Update()
    {
        selfRect.localEulerAngles += new Vector3(0, 0, mSpeed * Time.unscaledDeltaTime);
    }
}
