/*
 * Base for logic data objects: LogicDataMgr calls InitCreat once after creating one, Update is an
 * optional per-frame hook, and FnGetDataControl forwards to GameLogic's data-control manager.
 */
using UnityEngine;

/// <summary>
/// 逻辑数据类，死数据
/// </summary>
public abstract class LogicDataBase
{
    public virtual void InitCreat()
    {
    }

    /// <summary>
    /// 如果有需要帧更新函数
    /// </summary>
    public virtual void Update()
    {
    }

    protected T FnGetDataControl<T>() where T : DataControlBase
    {
        return GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<T>();
    }
}
