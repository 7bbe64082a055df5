/*
 * Turns ScrollRect into a horizontal pager. A drag records its screen start and end points. On
 * release the page moves by at most one, judged first by drag distance and then by release
 * velocity, clamped to 0..PageCount-1. The content is then tweened with DOTween to x = -PageWidth
 * × page, and OnPageChange fires. SetTurningPage must be called before paging, because it sets the
 * count, width, timing and threshold.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class XPageScrollRect : ScrollRect
{
    #region 变量声明
    //一共多少页
    private int PageCount
    {
        get;
        set;
    }
    //当前页卡
    private int CurPage
    {
        get;
        set;
    }
    //每一页的宽度
    private float PageWidth
    {
        get;
        set;
    }
    //几分之一的距离就可以切换页面
    private float MinPageMoveDis
    {
        get;
        set;
    }
    //滑动的时间
    private float PageMoveTime
    {
        get;
        set;
    }
    private Vector2 StartPoint
    {
        get;
        set;
    }
    private Vector2 EndPoint
    {
        get;
        set;
    }
    //最小的速度，通过判断speed来判断滑动切换页面
    private float MinSpeedToTurningPage = 300f;
    #endregion

    #region 监听对象的声明
    //可监听滑动的开始
    private System.Action<PointerEventData, int> DelOnBeginDrag;
    //可监听滑动的结束
    private System.Action<PointerEventData, int> DelOnEndDrag;
    //可监听乱动的过程
    private System.Action<PointerEventData, int> DelOnDrag;
    #endregion

    public System.Action<int> OnPageChange;
    //缓动对象
    private Tweener scrollTweener;

    #region 拖拽功能的实现
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        if (DelOnBeginDrag != null)
            DelOnBeginDrag.Invoke(eventData, CurPage);
        // The start point is in screen pixels; killing the running slide lets the finger take over
        // mid-tween.
        StartPoint = eventData.position;
        if (scrollTweener != null)
        {
            scrollTweener.Kill();
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        EndPoint = eventData.position;
        // A drag longer than MinPageMoveDis turns the page whatever its speed, and only shorter
        // drags fall back to velocity; with a 1080-wide screen the threshold is 360, so a
        // 400-pixel leftward drag advances.
        if (!PageTuningByDistance())
        {
            //因为只有一次回弹的机会，通过距离的判断，否则通过速度进行判断
            PageTuningBySpeed();
        }
        if (DelOnEndDrag != null)
            DelOnEndDrag.Invoke(eventData, CurPage);

        // The content always snaps, even without a page change, so a short slow drag springs back
        // to the current page.
        TurningPage();
        StartPoint = Vector2.zero;
        EndPoint = Vector2.zero;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        if (DelOnDrag != null)
            DelOnDrag.Invoke(eventData, CurPage);
    }

    //通过滑动的距离进行页面的切换
    private bool PageTuningByDistance()
    {
        var v = EndPoint - StartPoint;
        // A leftward drag gives a negative x and moves to the next page, clamped at the last one.
        if (v.x < -MinPageMoveDis)
        {
            CurPage = Mathf.Min(CurPage + 1, PageCount - 1);
            return true;
        }
        if (v.x > MinPageMoveDis)
        {
            CurPage = Mathf.Max(0, CurPage - 1);
            return true;
        }
        return false;
    }
    //通过滑动的速度进行页面的切换
    private void PageTuningBySpeed()
    {
        // velocity is ScrollRect's content velocity at release; a leftward fling faster than 300
        // per second by default advances one page.
        if (velocity.x < -MinSpeedToTurningPage)
        {
            CurPage = Mathf.Min(CurPage + 1, PageCount - 1);
        }
        else if (velocity.x > MinSpeedToTurningPage)
        {
            CurPage = Mathf.Max(0, CurPage - 1);
        }
    }
    #endregion

    #region 滑动功能的实现
    private void TurningPage()
    {
        if (scrollTweener != null)
        {
            scrollTweener.Kill();
        }
        // StopMovement clears ScrollRect's inertia so it does not fight the tween.
        StopMovement();                 //把系统原本的也停止掉
        // Page n sits at x = -PageWidth × n, so with width 750 page 2 is at -1500; y is forced to
        // 0.
        scrollTweener = content.DOAnchorPos(new Vector2(-PageWidth * CurPage, 0), PageMoveTime);
        scrollTweener.OnComplete(() =>
        {
            scrollTweener.Kill();
            });
        // Fires after every snap, even when the page stayed the same.
        if (OnPageChange != null)
        {
            OnPageChange(CurPage);
        }
    }

    //根据参数移动页面
    public void TuningPage(bool isLeft)
    {
        // isLeft false means the next page, matching a leftward swipe.
        if (isLeft == false)
        {
            CurPage = Mathf.Min(CurPage + 1, PageCount - 1);
        }
        else
        {
            CurPage = Mathf.Max(0, CurPage - 1);
        }
        TurningPage();
    }
    #endregion

    #region 功能设置
    //可监听滑动的开始
    public void AddDragListener(System.Action<PointerEventData, int> begin, System.Action<PointerEventData, int> on, System.Action<PointerEventData, int> end)
    {
        // Replaces any earlier listeners instead of adding to them.
        DelOnBeginDrag = begin;
        DelOnEndDrag = end;
        DelOnDrag = on;
    }
    //设置每次滑动的位移
    public void SetTurningPage(float pageWidth, float moveTime, int pageCount, float minPageMoveDis = 0, int curPage = 0)
    {
        PageCount = pageCount;
        CurPage = curPage;
        PageWidth = pageWidth;
        PageMoveTime = moveTime;
        // Without a given distance, a third of the screen width turns the page.
        MinPageMoveDis = minPageMoveDis > 0 ? minPageMoveDis : Screen.width / 3;
        // Ends with a snap, so the content moves to curPage as soon as it is configured.
        TurningPage();
    }
    //设置滑动的速度
    public void SetTurningSpeed(float speed)
    {
        // Compared against ScrollRect.velocity, so it uses the same units.
        MinSpeedToTurningPage = speed;
    }
    #endregion
}
