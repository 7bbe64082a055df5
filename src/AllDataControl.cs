using LORSAFEN;

/// <summary>
/// Loads every data table, through the data control manager of the running GameLogic.
/// </summary>
public class AllDataControl : Singleton<AllDataControl>
{
    private AllDataControl()
    {
    }

    /// <summary>
    /// Each class marked with BindType gets its table loaded; a repeated call loads them again.
    /// </summary>
    public void FnInitAllTxtData()
    {
        var mgr = GameLogic.Instance.Cls_DataControlMgr;
        foreach (var bindType in DataControlMgr.BindTypes.Keys)
        {
            mgr.FnReloadDataControl(bindType);
        }
    }
}
