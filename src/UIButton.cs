/*
 * Gives a UI element press feedback through DOTween when a TouchEventTrigger reports input. On
 * down it scales the element, and for type 4 also darkens its Image; on up or exit it restores
 * both. Start forces Anim_type to 4 and time to 0.1, overriding inspector values, then chooses the
 * scale factor and registers the handlers. isDown pairs each restore with an earlier press, so an
 * exit without a press does nothing.
 */
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButton : MonoBehaviour{
    #region 属性

    public int Anim_type = 4;//循环按键特效类型

    public float suoxiao = 0.95f;//按键缩放效果，x，y(x<1)等比

    public float time = 0.3f;//按键按下的缩小程度,小到大

    public bool isPlayClickSound = true; //点击时播放的音效

    public bool b_isShowTips;

    public string BtnClickSound = "ui_click"; //按键音效名称
    public bool b_isCloseBtnEffect;

    private Vector3 v3_initS;
    #endregion


    public bool b_isJL;
    public AnimationCurve ac;
    public bool isDown;
    public Image ui_Btn;

    void Start()
    {
        // Both values are overwritten on every Start, so with this code only the type 4 branch
        // takes effect.
        Anim_type = 4;
        time = 0.1f;
        if (Anim_type == 1)
        {
            suoxiao = 0.95f;
         
            ac = MyTools.GetButtonAnimCurve();
        }
        else if (Anim_type == 2)
        {
            suoxiao = 1.05f;
        }
        else if (Anim_type == 3)
        {
            suoxiao = 1.05f;
            ac = MyTools.GetButtonAnimCurve();
        }
        else if (Anim_type == 4)
        {
            suoxiao = 0.9f;
        }

        TouchEventTrigger tem = TouchEventTrigger.Get(gameObject);
        tem.onDown += OnDown;
        tem.onUp += OnUp;
        // Exit shares the up handler, so dragging off the button also restores it.
        tem.onExit += OnUp;
        tem.onClick += this.onClick;
        if (b_isJL)
        {
            // With b_isJL the authored scale is the base for all tweens; otherwise the base is
            // (1,1,1).
            v3_initS = transform.localScale;
        }
        else
        {
            v3_initS = Vector3.one;
        }

        ui_Btn = gameObject.GetComponent<Image>();
    }

    /// <summary>
    /// 点击按键激励音效   暂时不用
    /// 按钮的点击音效全部由统一脚本执行
    /// </summary>
    public void onClick(GameObject obj)
    {
        if (isPlayClickSound)
        {
            if (AudioManager.Instance != null)
            {
            }
        }
    }

    public void OnDown(GameObject obj)
    {

        if (b_isCloseBtnEffect == true)
        {
            return;
        }
        isDown = true;
        if (Anim_type == 2)
        {
            // Type 2 grows to 1.05 times the base in half the usual time.
            obj.transform.DOScale(v3_initS * suoxiao, time * 0.5f);
        }
        else if (Anim_type == 4)
        {
            if (ui_Btn != null)
            {
                // Tints to 80% grey while keeping the current alpha, over time seconds (0.1 after
                // Start).
                ui_Btn.DOColor(new Color(0.8f, 0.8f, 0.8f, ui_Btn.color.a), time);
            }
            obj.transform.DOScale(v3_initS * suoxiao, time);
        }
        else
        {
            obj.transform.DOScale(v3_initS * suoxiao, time);
        }
    }

    public void OnUp(GameObject obj)
    {

        if (b_isCloseBtnEffect == true)
        {
            return;
        }


        if (isDown == false)
        {
            return;
        }
        isDown = false;

        // Stored for UpBigAnim and UpBackAnim, which use it directly, so it is null until OnUp has
        // run.
        up_obj = obj;


        if (Anim_type == 3)
        {
            // Types 1 and 3 restore along the curve that Start loads from MyTools.
            obj.transform.DOScale(v3_initS, time * 1.5f).SetEase(ac);
        }
        else if (Anim_type == 1)
        {
            obj.transform.DOScale(v3_initS, time * 1.5f).SetEase(ac);
        }
        else if (Anim_type == 4)
        {
            if (ui_Btn != null)
                ui_Btn.DOColor(new Color(1, 1, 1, ui_Btn.color.a), time * 1.5f);
            // Restores the colour and scale over 1.5 times time, 0.15 s with the value set in
            // Start.
            obj.transform.DOScale(v3_initS, time * 1.5f).SetEase(Ease.Linear);
        }
        else
        {
            obj.transform.DOScale(v3_initS, time * 1.5f).SetEase(Ease.Linear);
        }
    }


    GameObject up_obj;
    public void UpBigAnim()
    {
        // Grows to 1.05 times the base, then OnComplete chains UpBackAnim to return to the base.
        up_obj.transform.DOScale(v3_initS * 1.05f, time).OnComplete(UpBackAnim);
    }

    public void UpBackAnim()
    {
        up_obj.transform.DOScale(v3_initS, time);
    }


    public void AddTrigger()
    {
    }

    public void RestTrigger()
    {

    }
}
