/*
 * Holds the UI helper that opens the tips panel at start and opens or hides panels by name. The
 * static instance is set in Awake and cleared in OnDestroy.
 */
using QFramework.Example;
using UnityEngine;

public class UIMonoManager : MonoBehaviour
{
    private static UIMonoManager _self;

    public static UIMonoManager Instance
    {
        get
        {
            return UIMonoManager._self;
        }
    }

    private UITips cls_tips = null;
    public UITips Cls_UITips
    {
        get
        {
            return cls_tips;
        }
    }
    public bool Is_LoadHotFix;
    void Awake()
    {
        _self = this;
    }
    void OnDestroy()
    {
        _self = null;
    }
    // Start is called before the first frame update
    void Start()
    {
        // The tips panel is opened once on the PopUI layer and kept for Cls_UITips.
        cls_tips = QFramework.UIMgr.OpenPanel<UITips>(QFramework.UILevel.PopUI);
    }

    public void FnShowLoading(int type)
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void FnOpenUI(string uiname, int layer = 0, QFramework.IUIData data = null)
    {
        // The integer layer is cast straight to UILevel, so 0 is that enum's first value.
        QFramework.UIManager.Instance.OpenUI(uiname, (QFramework.UILevel)layer, data);
    }
    public void FnHideUI(string uiname)
    {
        QFramework.UIManager.Instance.HideUI(uiname);
    }
}
