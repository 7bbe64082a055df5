/*
 * Text showing an mm:ss countdown. StartCountDown sets the seconds and the first text. Update
 * subtracts frame time and rewrites the text each time the remaining time drops past the next
 * whole second; at zero it shows "00:00" and runs the callback. The public text setter only logs
 * an error, so the text changes only through base.text inside this class.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class XCountDownText : Text
{
    private Action mCountDownCallback; //倒计时结束时回调

    public void AddListener(Action act) //添加倒计时结束时回调方法
    {
        // StartCountDown replaces the whole delegate, so listeners added before it are dropped.
        mCountDownCallback += act;
    }

    public void ClearListener() //清除倒计时结束时回调方法
    {
        mCountDownCallback = null;
    }

    public void ClearCountDown()
    {
        mTimer = 0;
        // The callback runs even when no countdown is active.
        mCountDownCallback?.Invoke();
        base.text = "00:00";
    }

    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            MyDebug.LogError("倒计时文本组件不能直接通过外部复制，请调用 StartCountDown() ");
        }
    }

    float mTimer; //倒计时计时器

    int mNextTimeUpdate;

    public void StartCountDown(int secondTime,Action callback=null) //开始倒计时,秒数
    {
        mTimer = secondTime;
        // Next whole second to display; the first text change happens one second in.
        mNextTimeUpdate = secondTime - 1;
        // For example, 125 seconds gives "02:05"; 100 minutes or more shows three digits for
        // minutes.
        base.text = GetTwo( secondTime / 60) +  ":" + GetTwo( secondTime % 60);
        mCountDownCallback = callback;
    }

    string GetTwo(int data)
    {
        if (data<=9)
        {
            return "0"+ data;
        }
        return data.ToString();
    }

    void Update()
    {
        if (mTimer>0) //开始计时
        {
            mTimer -= Time.deltaTime;
            // Starting at 3 seconds, the text becomes 00:02 and then 00:01, and this branch writes
            // "00:00" and fires the callback. A frame that skips several seconds advances the text
            // by only one second, and later frames catch up.
            if (mTimer <= 0) //倒计时结束
            {
                base.text = "00:00";
                mTimer = 0;
                mCountDownCallback?.Invoke();
            }else  if (mTimer <= mNextTimeUpdate)
            {
                base.text = GetTwo(mNextTimeUpdate / 60) + ":" + GetTwo(mNextTimeUpdate % 60);
                mNextTimeUpdate -= 1;
            }
        }
    }
}
