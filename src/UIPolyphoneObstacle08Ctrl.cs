/*
 * Makes the child "Icon" shrink and grow along y between 0 and 1 in a loop, at one unit per
 * unscaled second. single holds the current direction. The first child BoxCollider2D is enabled
 * only while the y scale is above 0.1.
 */
using UnityEngine;

public class UIPolyphoneObstacle08Ctrl : MonoBehaviour
{
    private RectTransform selfRect;
    private BoxCollider2D collider;
    private float single = -1;
    // Start is called before the first frame update
    void Start()
    {
        selfRect = transform.Find("Icon").GetComponent<RectTransform>();
        collider = GetComponentInChildren<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Uses unscaled time, so the motion continues even when Time.timeScale is 0.
        selfRect.localScale += new Vector3(0, single * Time.unscaledDeltaTime, 0);
        if (selfRect.localScale.y >= 1)
        {
            single = -1;
            // Clamps at the ends and also resets x and z to 1; a full shrink-and-grow cycle takes
            // about 2 seconds.
            selfRect.localScale = new Vector3(1, 1, 1);
        }
        else if (selfRect.localScale.y <= 0f)
        {
            single = 1;
            selfRect.localScale = new Vector3(1, 0, 1);
        }

        collider.enabled = selfRect.localScale.y > 0.1;
    }
}
