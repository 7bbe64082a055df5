/*
 * Keeps one persistent component that holds a list of registered objects, each with a callback and
 * an edge position. Each Update compares Screen.safeArea with the stored rect, and on any change
 * recomputes the gaps between the safe area and the screen edges. Every entry whose object still
 * exists then gets its callback with an offset scaled to a 750-unit-wide UI, and the rest are
 * dropped. AddScreenFit calls back at once, but only when the safe area is smaller than the
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 刘海屏适配的类
/// 其中屏幕坐标的原点是左下角
/// </summary>
public class NotchCheck : MonoBehaviour
{
    private static NotchCheck instance;
    /// <summary>
    /// Creates the object on first use and marks it DontDestroyOnLoad so registrations outlive
    /// scene loads; Init runs here, so screenFitList exists before any AddScreenFit call.
    /// </summary>
    public static NotchCheck Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("NotchCheck").AddComponent<NotchCheck>();
                GameObject.DontDestroyOnLoad(instance.gameObject);
                instance.Init();
            }
            return instance;
        }
    }


    /// <summary>
    /// The owner object is used both for the duplicate check and to tell whether the entry is still
    /// alive; the callback receives the offset in UI units, not pixels.
    /// </summary>
    public class ScreenFit
    {
        public ScreenFitPos bindPos;
        public object bindObj;
        public System.Action<Vector2> callBack; //偏移值
    }

    /// <summary>
    /// 保存屏幕的安全区域, 当屏幕尺寸发生变化的时候, 触发适配
    /// </summary>
    private Rect ScreenSaveRect;

    /// <summary>
    /// Rebuilt by DoAllFit on every safe-area change, keeping only entries whose owner still
    /// exists.
    /// </summary>
    private List<ScreenFit> screenFitList;

    /// <summary>
    /// Flag values that combine: TopRight is 1 | 8 = 9. AnchorTop is 11, a value no corner uses,
    /// and both switches treat it like Top.
    /// </summary>
    public enum ScreenFitPos
    {
        Top = 1 << 0,
        Bottom = 1 << 1,
        Left = 1 << 2,
        Right = 1 << 3,
        TopLeft = Top | Left,
        BottomLeft = Bottom | Left,
        TopRight = Top | Right,
        BottomRight = Bottom | Right,
        AnchorTop = 11
    }

    private void Init()
    {
        screenFitList = new List<ScreenFit>();
        // Storing the current safe area means Update reacts only to later changes, not to the
        // first frame.
        ScreenSaveRect = Screen.safeArea;
    }

    private void Update()
    {
        // Any change in position or size causes exactly one full refit, after which the new rect
        // becomes the baseline.
        if (ScreenSaveRect.x != Screen.safeArea.x
            || ScreenSaveRect.y != Screen.safeArea.y
            || ScreenSaveRect.width != Screen.safeArea.width
            || ScreenSaveRect.height != Screen.safeArea.height) //有改动
        {
            ScreenSaveRect = Screen.safeArea; //记录
            DoAllFit(Screen.safeArea, Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// 添加动态屏幕刘海屏适配
    /// cb为要进行的操作回调
    /// </summary>
    /// <param name="obj"></param>
    public void AddScreenFit(object obj, System.Action<Vector2> cb, ScreenFitPos pos)
    {
        // Owners are compared by reference; on a duplicate the first registration's callback and
        // position stay in force.
        if (screenFitList.Find(x => x.bindObj == obj) != null)
        {
            MyDebug.LogError("同一个对象不允许重复添加2次，请检查!");
            return;
        }

        ScreenFit fitT = new ScreenFit();
        fitT.bindObj = obj;
        fitT.callBack = cb;
        fitT.bindPos = pos;

        screenFitList.Add(fitT);
        // An immediate fit places the new object without waiting for the safe area to change.
        DoFit(Screen.safeArea, Screen.width, Screen.height, fitT);
    }

    /// <summary>
    /// Both axes use the width ratio alone: on a 1500-pixel-wide screen a 60-pixel gap becomes 30
    /// UI units.
    /// </summary>
    private Vector2 ScreenSizeToUISize(Vector2 screenPixel)
    {
        var ration = (750f / Screen.width); //最低分辨率 750, 换算到分辨率上的比例值
        return new Vector2(screenPixel.x * ration, screenPixel.y * ration);
    }

    /// <summary>
    /// Gap between the top of the safe area and the top of the screen, clamped at zero: height 2436
    /// with safe y 102 and height 2202 gives 2436 - 2304 = 132.
    /// </summary>
    public float CalcDeltaTop(Rect safeArea, float width, float height)
    {
        float offsetTop = height - (safeArea.y + safeArea.height);
        return Mathf.Max(0, offsetTop);
    }

    /// <summary>
    /// Returned negative, so a safe area starting at y 102 gives -102 while top and right gaps are
    /// positive; the sign carries the direction of the edge.
    /// </summary>
    public float CalcDeltaBottom(Rect safeArea, float width, float height)
    {
        return 0 - safeArea.y;
    }

    /// <summary>
    /// Same as the bottom: a left inset of 88 pixels gives -88.
    /// </summary>
    public float CalcDeltaLeft(Rect safeArea, float width, float height)
    {
        return 0 - safeArea.x;
    }

    /// <summary>
    /// Gap from the safe area's right edge to the screen's right edge, clamped at zero like the
    /// top.
    /// </summary>
    public float CalcDeltaRight(Rect safeArea, float width, float height)
    {
        float offsetX = width - (safeArea.x + safeArea.width);
        return Mathf.Max(0, offsetX);
    }

    private void DoAllFit(Rect safeArea, float width, float height)
    {
        // A full-screen safe area still calls back, with zero offsets, so shifted objects return.
        var tempList = screenFitList;
        // Walking the old list while a new one collects the surviving entries prunes dead
        // registrations in the same pass.
        screenFitList = new List<ScreenFit>();

        // The four gaps are computed once and shared by every entry in the loop.
        float deltaTop = CalcDeltaTop(safeArea, width, height);
        float deltaBottom = CalcDeltaBottom(safeArea, width, height);
        float deltaLeft = CalcDeltaLeft(safeArea, width, height);
        float deltaRight = CalcDeltaRight(safeArea, width, height);
        float offsetX = 0;
        float offsetY = 0;

        for (int i = 0; i < tempList.Count; i++)
        {
            // A destroyed component only equals null through UnityEngine.Object, so it is dropped here.
            if (tempList[i].bindObj is Object bound ? bound != null : tempList[i].bindObj != null)
            {
                // Each position takes the horizontal and vertical gaps it needs; a single edge
                // sets the other axis to zero.
                switch (tempList[i].bindPos)
                {
                    case ScreenFitPos.Left:
                        offsetX = deltaLeft;
                        offsetY = 0;
                        break;
                    case ScreenFitPos.Right:
                        offsetX = deltaRight;
                        offsetY = 0;
                        break;
                    case ScreenFitPos.Top:
                    case ScreenFitPos.AnchorTop:
                        //由于这种是固定格式在上面，可以不用改变锚点和坐标
                        offsetX = 0;
                        offsetY = deltaTop;
                        break;
                    case ScreenFitPos.Bottom:
                        offsetX = 0;
                        offsetY = deltaBottom;
                        break;
                    case ScreenFitPos.TopLeft:
                        offsetX = deltaLeft;
                        offsetY = deltaTop;
                        break;
                    case ScreenFitPos.TopRight:
                        offsetX = deltaRight;
                        offsetY = deltaTop;
                        break;
                    case ScreenFitPos.BottomLeft:
                        offsetX = deltaLeft;
                        offsetY = deltaBottom;
                        break;
                    case ScreenFitPos.BottomRight:
                        offsetX = deltaRight;
                        offsetY = deltaBottom;
                        break;
                }
                // The callback receives UI units, converted from the pixel gaps.
                tempList[i].callBack?.Invoke(ScreenSizeToUISize(new Vector2(offsetX, offsetY)));
                screenFitList.Add(tempList[i]);
            }
        }
    }

    /// <summary>
    /// Unlike DoAllFit, a safe area as large as the screen returns without any callback, so a new
    /// registration on a notch-free screen is left untouched.
    /// </summary>
    private void DoFit(Rect safeArea, float width, float height, ScreenFit fitObj)
    {
        if (safeArea.width == width && safeArea.height == height)
            return;

        float deltaTop = CalcDeltaTop(safeArea, width, height);
        float deltaBottom = CalcDeltaBottom(safeArea, width, height);
        float deltaLeft = CalcDeltaLeft(safeArea, width, height);
        float deltaRight = CalcDeltaRight(safeArea, width, height);
        float offsetX = 0;
        float offsetY = 0;

        // The same position-to-gap mapping as DoAllFit, with both offsets starting at zero for
        // this one entry.
        switch (fitObj.bindPos)
        {
            case ScreenFitPos.Left:
                offsetX = deltaLeft;
                offsetY = 0;
                break;
            case ScreenFitPos.Right:
                offsetX = deltaRight;
                offsetY = 0;
                break;
            case ScreenFitPos.Top:
            case ScreenFitPos.AnchorTop:
                //由于这种是固定格式在上面，可以不用改变锚点和坐标
                offsetX = 0;
                offsetY = deltaTop;
                break;
            case ScreenFitPos.Bottom:
                offsetX = 0;
                offsetY = deltaBottom;
                break;
            case ScreenFitPos.TopLeft:
                offsetX = deltaLeft;
                offsetY = deltaTop;
                break;
            case ScreenFitPos.TopRight:
                offsetX = deltaRight;
                offsetY = deltaTop;
                break;
            case ScreenFitPos.BottomLeft:
                offsetX = deltaLeft;
                offsetY = deltaBottom;
                break;
            case ScreenFitPos.BottomRight:
                offsetX = deltaRight;
                offsetY = deltaBottom;
                break;
        }
        fitObj.callBack?.Invoke(ScreenSizeToUISize(new Vector2(offsetX, offsetY)));
    }
}
