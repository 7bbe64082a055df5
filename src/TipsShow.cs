/*
 * Drives one pooled tip popup. Init stops tweens, resets timer, colour, scale and position, hides
 * the object, and looks up the Image, so it must run before Show. Show sets the text, sizes the
 * background to it and scales it in. While active, Update counts down, then fades text and
 * background over one second. The fade's completion hands n_id back to the UITips owner through
 * FnRecycleTips.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using QFramework.Example;

public class TipsShow : MonoBehaviour
{
    public int n_id = 0;
    public bool b_isActive = false;
    /// <summary>
    /// The 1-second default lasts only until Init, which sets 1.5 seconds.
    /// </summary>
    private float f_waitTime = 1f; // 等待时间
    private Image ui_win; // TIPS窗口
    public Text ui_text; // 提示文本
    public RectTransform rectTranform;

    public int TypeState;

    public bool b_ismove;

    public UITips cls_TipsControl;

    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (b_isActive == false)
        {
            return;
        }
        if (f_waitTime > 0 && !b_ismove)
        {
            f_waitTime -= Time.deltaTime;
        }
        // b_ismove stops the countdown and the timer is refilled, so the fade starts only once per
        // showing.
        if (f_waitTime <= 0)
        {
            f_waitTime = 1.5f;
            b_ismove = true;
            BegionClose(1);
        }
    }
    void BegionClose(float time = 1f)
    {
        ui_text.DOColor(new Color(1, 1, 1, 0), time);
        // Both fades take the same time, and only the background fade's completion recycles the
        // tip.
        ui_win.DOColor(new Color(1, 1, 1, 0), time).OnComplete(EndClose);
    }
    void EndClose()
    {
        cls_TipsControl.FnRecycleTips(n_id);
    }
    public void ChangeType()
    {
        switch (TypeState)
        {
            case 0:
                TypeState = 1;
                // DOLocalMoveY targets an absolute y, so tips move to one height and then two
                // heights above the zero position Init sets; the third call recycles at once.
                transform.DOLocalMoveY(GetComponent<RectTransform>().sizeDelta.y, 0.1f);
                break;
            case 1:
                TypeState = 2;
                transform.DOLocalMoveY(GetComponent<RectTransform>().sizeDelta.y * 2f, 0.1f);
                break;
            case 2:
                EndClose();
                break;
        }
    }
    public void Show(string tips)
    {
        b_isActive = true;
        ui_text.text = tips;

        // The width is the text's preferred width plus 30 of padding, and the height is fixed at
        // 40.
        rectTranform.sizeDelta = new Vector2(ui_text.preferredWidth + 30, 40);
        ui_text.Rebuild(CanvasUpdate.PreRender);

        ui_win.gameObject.SetActive(true);

        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }
    public void Init()
    {
        // Killing tweens stops a pending fade from calling EndClose after the tip has been reused.
        ui_win.DOKill();
        ui_text.DOKill();
        transform.DOKill();
        TypeState = 0;
        if (ui_win == null)
        {
            ui_win = this.GetComponent<Image>();
        }
        if (ui_text == null)
        {
            ui_text = ui_win.transform.GetChild(0).GetComponent<Text>();
        }
        if (rectTranform == null)
        {
            rectTranform = transform.GetComponent<RectTransform>();
        }
        f_waitTime = 1.5f;

        b_ismove = false;
        transform.localPosition = Vector3.zero;

        // Starting at 0.8 lets Show's OutBack tween grow the tip to full size with a slight
        // overshoot.
        transform.localScale = Vector3.one * 0.8f;

        ui_text.color = Color.white;
        ui_win.color = Color.white;

        gameObject.SetActive(false);
        b_isActive = false;
    }
}
