/*
 * Survives scene loads and passes application pause, resume and quit on to the Umeng analytics
 * calls onPause, onResume and onKillProcess.
 */
using UnityEngine;

/// <summary>
/// 在Android平台下监听本应用的生命周期
/// </summary>
public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        Object.DontDestroyOnLoad(this.gameObject);
    }

    //程序切换出去调用这个方法，切换回来也会调用这个方法，用bool来区别
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            //切换到后台
            //调用友盟统计的 onPause方法 ，
            Umeng.Analytics.onPause();
        }
        else
        {
            //切换到应用程序运行
            //调用友盟统计的 onResume方法，为了得到更加准确使用时间统计，在应用退到后台→进入应用程序的时候调用。
            Umeng.Analytics.onResume();
        }
    }

    //程序关闭调用这个方法
    void OnApplicationQuit()
    {
        //调用友盟统计的 onKillProcess方法，捕获异常时调用。
        Umeng.Analytics.onKillProcess();

    }
}
