/*
 * Spins the RectTransform about Z each frame by mSpeed degrees per second, adding to the angle
 * when mIsClockwise is true and subtracting otherwise. At 100 and a 0.02 s frame that is 2
 * degrees; X and Y are reset to 0 each time.
 */
using UnityEngine;

public class UIRotation : MonoBehaviour
{
    [SerializeField]
    private float mSpeed = 100f;
    [SerializeField]
    private bool mIsClockwise = true;

    private RectTransform mSelfRect;

    void Awake()
    {
        mSelfRect = GetComponent<RectTransform>();
    }

    void Update()
    {
        float tempZ = mSpeed * (mIsClockwise ? 1 : -1) * Time.deltaTime + mSelfRect.eulerAngles.z;
        mSelfRect.eulerAngles = new Vector3(0, 0, tempZ);
    }
}
