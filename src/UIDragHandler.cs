/*
 * Forwards the EventSystem's begin-drag, drag and end-drag calls for this UI object to three
 * public delegates, so other code can react to dragging without its own handler; a null delegate
 * ignores that phase.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 拖拽UI脚本
/// </summary>
public class UIDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public System.Action<PointerEventData> MyBeginDrag;
    public System.Action<PointerEventData> MyDrag;
    public System.Action<PointerEventData> MyEndDrag;

    #region 拖拽UI
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (MyBeginDrag != null)
            MyBeginDrag.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (MyDrag != null)
            MyDrag.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (MyEndDrag != null)
            MyEndDrag.Invoke(eventData);
    }
    #endregion
}
