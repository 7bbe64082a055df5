/*
 * A panel base and its empty data type that plug into QFramework's UIPanel lifecycle. Each
 * override only forwards to the base, except OnClose, which skips the base call.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using QFramework.Example;
public class HotUIBaseData : UIPanelData{


}

public class HotUIBasePanel : UIPanel
{
    // Start is called before the first frame update
    void Start()
    {

    }
    protected override void ProcessMsg(int eventId, QMsg msg)
    {
        base.ProcessMsg(eventId, msg);
        
    }

    protected override void InitUI(IUIData uiData = null)
    {
        base.InitUI(uiData);
    }
    protected override void OnOpen(IUIData uiData = null)
    {
        base.OnOpen(uiData);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnHide()
    {
        base.OnHide();
    }

    protected override void OnClose()
    {
        
    }
}
