/*
 * Registers its RectTransform with NotchCheck in Awake, after recording its start position and
 * offsets. Positions below AnchorTop shift anchoredPosition away from the recorded start, while
 * AnchorTop and higher values move only the top edge through offsetMax.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotchFitBind : MonoBehaviour
{
    /*
     *顶部: RefreshOriPos在屏幕适配器添加动态屏幕刘海屏适配时执行后就不会再执行了，如果遇到锚点改变的问题。你可以使用OnEnable 监听刷新
     */
    [SerializeField]
    private NotchCheck.ScreenFitPos FitPos = NotchCheck.ScreenFitPos.TopRight;

    private Vector2 oriAnchorPos;
    private RectTransform rectTrans;
    private Vector2 offsetMax, offsetMin;
    private void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        offsetMax = rectTrans.offsetMax;
        offsetMin = rectTrans.offsetMin;
        RefreshOriPos();
        // Every single edge and corner, TopRight (9) included, is below 11 and so uses position
        // shifting.
        if ((int)FitPos < (int)NotchCheck.ScreenFitPos.AnchorTop)
            NotchCheck.Instance.AddScreenFit(this, ScreenFitCallBack, FitPos);
        else
            NotchCheck.Instance.AddScreenFit(this, ScreenAnchorFitCallBack, FitPos);
    }

    void ScreenFitCallBack(Vector2 v)
    {
        // Subtracting from the recorded start, rather than from the current position, keeps
        // repeated refits from piling up.
        rectTrans.anchoredPosition = oriAnchorPos - v;
    }
    void ScreenAnchorFitCallBack(Vector2 v)
    {
        rectTrans.GetComponent<RectTransform>().offsetMax = offsetMax - new Vector2(0, v.y);
    }

    public void RefreshOriPos()
    {
        oriAnchorPos = rectTrans.anchoredPosition;
    }
}
