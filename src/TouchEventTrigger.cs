/*
 * Adds per-object delegates for the UI EventSystem's pointer, drag, selection and navigation
 * events. Each handler passes only the GameObject to its delegate. Event details are kept in
 * onEventData for clicks, and in onPointerEventData for down, up, exit, drag and drop. Get
 * attaches or fetches the component and sets whether clicks play the press sound.
 */
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LORSAFEN.Extension;

public class TouchEventTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IInitializePotentialDragHandler, IEndDragHandler, IDropHandler, IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler 
{
    public int parameter = 0;
    /// <summary>
    /// Set only by clicks that have an onClick delegate.
    /// </summary>
    public BaseEventData onEventData=null;
    /// <summary>
    /// Holds the latest down, up, exit, begin-drag, end-drag or drop event data, which is stored
    /// even when no delegate is set.
    /// </summary>
    public PointerEventData onPointerEventData=null;
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;
    public VoidDelegate onBeginDrag;
    public VoidDelegate onEndDrag;
    public VoidDelegate onCancel;
    public VoidDelegate onDeselect;
    public VoidDelegate onDrop;
    public VoidDelegate onMove;
    public VoidDelegate onScroll;
    public bool isAudioOn = false;
    public bool isClickLog=false;
    public bool isClickTime = true;
    public bool isAutoClick = false;
    /// <summary>
    /// This overload always turns click audio on; use the other overload to choose.
    /// </summary>
    public static TouchEventTrigger Get(GameObject go){
        TouchEventTrigger listener = go.GetComponentEnsure<TouchEventTrigger>();
        listener.isAudioOn = true;
        return listener;
    }
    public static TouchEventTrigger Get(Component component,bool audioOn){
        TouchEventTrigger listener = component.gameObject.GetComponentEnsure<TouchEventTrigger>();
        listener.isAudioOn=audioOn;
        return listener;
    }
    public void OnPointerClick(PointerEventData eventData){
        if (isClickLog)
        {
            // Logged as an error so that it shows even when normal logs are filtered.
            Debug.LogError(gameObject.name + " is click");
        }
        if (onClick != null) {
            // Event data is stored and the press sound plays only when an onClick delegate exists;
            // a click with no delegate changes nothing.
            this.onEventData = eventData;
            onClick(gameObject);
            if (isAudioOn)
            {
                AudioSoundManager.Instance.FnPlayEffect("Audio_Press", false);
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData){
        this.onPointerEventData = eventData;
        if (onDown != null) {
            onDown(gameObject);
        }
    }
    public void OnPointerUp(PointerEventData eventData){
        this.onPointerEventData = eventData;
        if (onUp != null) {
            onUp(gameObject);
        }
    }
    public void OnPointerEnter(PointerEventData eventData){
        // Enter does not update onPointerEventData, unlike exit.
        if (onEnter != null) {
            onEnter(gameObject);
        }
    }
    public void OnPointerExit(PointerEventData eventData){
        onPointerEventData = eventData;
        if (onExit != null) {
            onExit(gameObject);
        }
    }
    public void OnSelect(BaseEventData eventData) {
        if (onSelect != null) {
            onSelect(gameObject);
        }
    }
    public void OnDeselect(BaseEventData eventData) {
        if (onDeselect != null) {
            onDeselect(gameObject);
        }
    }
    public void OnUpdateSelected(BaseEventData eventData) {
        if (onUpdateSelect != null) {
            onUpdateSelect(gameObject);
        }
    }
    public void OnBeginDrag(PointerEventData eventData){
        this.onPointerEventData = eventData;
        if (onBeginDrag != null) {
            onBeginDrag(gameObject);
        }
    }
    public void OnEndDrag(PointerEventData eventData){
        this.onPointerEventData = eventData;
        if (onEndDrag != null) {
            onEndDrag(gameObject);
        }
    }
    public void OnDrop(PointerEventData eventData){
        this.onPointerEventData = eventData;
        if (onDrop != null) {
            onDrop(gameObject);
        }
    }
    public void OnCancel(BaseEventData eventData) {
        if (onCancel != null) {
            onCancel(gameObject);
        }
    }
    public void OnMove(AxisEventData eventData) {
        if (onMove != null) {
            onMove(gameObject);
        }
    }
    public void OnScroll(PointerEventData eventData) {
        if (onScroll != null) {
            onScroll(gameObject);
        }
    }
    /// <summary>
    /// These two interfaces are implemented without delegates, so the events they receive have no
    /// effect.
    /// </summary>
    public  void OnInitializePotentialDrag(PointerEventData eventData) {
    }
    public  void OnSubmit(BaseEventData eventData) {
    }
}
