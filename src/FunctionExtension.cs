using UnityEngine;

/// <summary>
/// 针对Component、GameObject添加点击事件的扩展方法
/// </summary>
public static class FunctionExtension
{
    /// <summary>
    /// 泛型方法来添加按钮事件
    /// 通过.运算符来添加OnClick方法进行响应。
    /// 添加btn_Test.AddOnClick(OnClick);
    /// </summary>
    /// <param name="selfComponent">调用当前方法的Component</param>
    /// <param name="callback">添加的回调事件</param>
    /// <param name="isClickAudioOn">点击声音</param>
    /// <typeparam name="T">泛型参数必须派生于Component类型</typeparam>
    /// <returns></returns>
    public static T AddOnClick<T>(this T selfComponent, VoidDelegate callback, bool isClickAudioOn = true)
        where T : Component
    {
        // Assigning with '=' rather than '+=' replaces any click handler already on the trigger.
        TouchEventTrigger.Get(selfComponent, isClickAudioOn).onClick = callback;
        return selfComponent;
    }
    /// <summary>
    /// 添加点击事件
    /// 点击添加点击事件
    /// </summary>
    /// <param name="selfGo"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public static GameObject AddClick(this GameObject selfGo, VoidDelegate callback)
    {
        // Like AddOnClick but without the sound flag; it also overwrites the existing onClick.
        TouchEventTrigger.Get(selfGo).onClick = callback;
        return selfGo;
    }
}
