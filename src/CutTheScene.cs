/*
 * On Start, insets the UIManager root canvas by 44 units at the top and bottom through its
 * RectTransform offsets, so UIManager.Instance.RootCanvas must already exist by then.
 */
using UnityEngine;
using QFramework;

public class CutTheScene : MonoBehaviour
{
    private void Start()
    {
        SetUIPanle(UIManager.Instance.RootCanvas);
    }

    void SetUIPanle(Canvas canvas) {
        var realTrans = canvas.transform as RectTransform;
        realTrans.offsetMin = new Vector2(0, 44f);
        realTrans.offsetMax = new Vector2(0, -44f);
    }
}
