/*
 * Abstract base for table loaders; the default InitTxtData only logs that the base version ran.
 */
using UnityEngine;

public abstract class DataControlBase
{
    public virtual void InitTxtData()
    {
        Debug.Log("类型" + GetType() + "调用了基类的初始化函数，请确认！");
    }
}
