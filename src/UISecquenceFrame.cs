/*
 * Flipbook for a UI Image: while IsPlay is set, Update moves to the next sprite in SpriteList each
 * time more than IntervalTime seconds have passed and reports (index, count) to
 * PlayPerFrameCallback. After the last sprite it wraps to index 0, and stops there when IsLoop is
 * off. SetPlay restarts from the first sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI逐帧动画
/// </summary>
public class UISecquenceFrame : MonoBehaviour
{
    [SerializeField]
    private bool IsLoop = true; //是否循环播放
    [SerializeField]
    private float IntervalTime = 0.1f; //播放间隔
    [SerializeField]
    private bool IsPlay = true; //是否播放
    [SerializeField]
    private List<Sprite> SpriteList; //加载的图片

    private Image SelfImage;

    public System.Action<int, int> PlayPerFrameCallback;

    private float Timer; //每次播放计时器
    private int CurIndex; //标记当前播放到第几个sprite

    void Awake()
    {
        SelfImage = GetComponent<Image>();
        // SpriteList must hold at least one sprite; an empty or unassigned list throws here.
        SelfImage.sprite = SpriteList[0];
    }

    void Update()
    {
        if (!IsPlay)
        {
            return;
        }
        // At most one step per frame; Timer is reset to now, so any leftover time is dropped.
        if (Time.time - Timer > IntervalTime)
        {
            Timer = Time.time;

            CurIndex++;
            if (CurIndex >= SpriteList.Count)
            {
                CurIndex = 0;
                // Without looping, three sprites play 0, 1, 2 and then 0, where playback stops.
                if (!IsLoop)
                {
                    IsPlay = false;
                }
            }

            SelfImage.sprite = SpriteList[CurIndex];
            PlayPerFrameCallback?.Invoke(CurIndex, SpriteList.Count);
        }
    }

    /// <summary>
    /// 设置播放
    /// </summary>
    /// <param name="isPlay">是否播放</param>
    public UISecquenceFrame SetPlay(bool isPlay,bool isLoop =false)
    {
        this.IsPlay = isPlay;
        // isLoop defaults to false, so SetPlay(true) alone turns looping off.
        this.IsLoop = isLoop;
        Timer = Time.time;
        CurIndex = 0;
        SelfImage.sprite = SpriteList[0];
        PlayPerFrameCallback?.Invoke(0, SpriteList.Count);
        return this;
    }
}
