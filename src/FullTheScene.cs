/*
 * On Start, extends its own RectTransform by 44 units at both the top and bottom, the opposite of
 * the inset in CutTheScene. It does this only when anchorMax.x is 1.
 */
using UnityEngine;

public class FullTheScene : MonoBehaviour
{
    void Start()
    {
        SetFullScene();
    }

    public void SetFullScene()
    {
        RectTransform realTrans = transform as RectTransform;
        if (realTrans.anchorMax.x == 1)
        {
            // For example, offsets of 0 and 0 become -44 at the bottom and +44 at the top.
            realTrans.offsetMin = new Vector2(realTrans.offsetMin.x, realTrans.offsetMin.y - 44);
            realTrans.offsetMax = new Vector2(realTrans.offsetMax.x, realTrans.offsetMax.y + 44);
        }
    }
}
