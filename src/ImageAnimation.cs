/*
 * Plays a list of sprites frame by frame on the Image of the same GameObject. Awake fetches the
 * Image and can sort the list by the number after the first underscore in each sprite name. Update
 * advances curFrame each time the accumulated time exceeds flt_speed and calls Play(int).
 * Play(int) wraps to frame 0 when looping, or otherwise stops and can deactivate the object.
 * isOnAwake doubles as the running flag that Update checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour
{
    /// <summary>
    /// 播放的图片Sprite列表
    /// </summary>
    public List<Sprite> lSprites;
    /// <summary>
    /// 播放帧数
    /// </summary>
    public int FrameCount { get { return lSprites.Count; } }
    /// <summary>
    /// 播放器的宽
    /// </summary>
    public float showerWidth
    {
        // Returns 0 when the GameObject has no Image.
        get
        {
            if (shower == null)
            {
                return 0;
            }

            return shower.rectTransform.rect.width;
        }
    }

    /// <summary>
    /// 播放器的高
    /// </summary>
    public float showerHeight
    {
        get
        {
            if (shower == null)
            {
                return 0;
            }

            return shower.rectTransform.rect.height;
        }
    }

    /// <summary>
    /// 播放速度
    /// </summary>
    public float flt_speed = 0.05f;
    /// <summary>
    /// 循环播放
    /// </summary>
    public bool isLoop = true;
    /// <summary>
    /// 是否初始化时播放
    /// </summary>
    public bool isOnAwake = true;
    //是否播放完后消失
    public bool isVanish = false;
    /// <summary>
    /// 是否排序
    /// </summary>
    public bool isSort = true;
    /// <summary>
    /// 是否每次唤醒创建
    /// </summary>
    public bool isShowEnable = false;

    /// <summary>
    /// 父Obj
    /// </summary>
    private GameObject Parent;
    private Image shower;
    private int curFrame = 0;
    private float fDelta = 0f;

    /// <summary>
    /// //排序函数
    /// </summary>
    public void Sort()
    {
        if (lSprites.Count < 1)
            return;
        //进行从小到大排序
        lSprites.Sort(delegate (Sprite x, Sprite y)
        {
            // Each name needs an integer after its first underscore, for example "fx_12" sorts as
            // 12; otherwise the index or int.Parse throws.
            var Last = int.Parse(x.name.Split('_')[1]);
            var Now = int.Parse(y.name.Split('_')[1]);
            //从小到大排序
            if (Last != Now)
            {
                return Last.CompareTo(Now);
            }
            else
            {
                return 0;
            }
        });

    }

    private void Awake()
    {
        shower = GetComponent<Image>();
        if (isSort)
        {
            //先排序
            Sort();
        }
    }
    private void Start()
    {
        if (isOnAwake)
        {
            // Shows the current frame only when isOnAwake is set; Update then advances from there.
            Play(curFrame);
        }
    }

    private void OnEnable()
    {
        // Each enable resets to the first frame, but that frame is shown at once only when
        // isShowEnable is set.
        curFrame = 0;
        if (isShowEnable)
        {
            Play(curFrame);
        }
    }

    /// <summary>
    /// 开始播放
    /// </summary>
    /// <param name="sps">播放图片组</param>
    public void Play(List<Sprite> sps)
    {
        lSprites = sps;
        curFrame = 0;
        Play(curFrame);
        // Setting isOnAwake makes Update start advancing even if it was off before.
        isOnAwake = true;
    }
    /// <summary>
    /// 开始帧播放
    /// </summary>
    /// <param name="iFrame">第几帧</param>
    public void Play(int iFrame)
    {
        if (!shower.enabled)
        {
            shower.enabled = true;
        }

        // With 3 frames, index 3 wraps to 0 when looping; otherwise curFrame is not stored, so
        // every later Update call lands here again.
        if (iFrame >= FrameCount)
        {
            // An empty list has no frame to loop back to, so it ends as a one-shot play does.
            if (isLoop && FrameCount > 0)
            {
                iFrame = 0;
            }
            else
            {
                if (isVanish)
                {
                    if (Parent == null)
                    {
                        Parent = gameObject;
                    }
                    // Parent is assigned only here, so this deactivates this component's own
                    // GameObject.
                    Parent.SetActive(false);
                }
                return;
            }
        }
        shower.sprite = lSprites[iFrame];
        curFrame = iFrame;
        // Resizes the Image to each sprite's native size, so frames of different sizes change the
        // element's size.
        shower.SetNativeSize();
    }

    private void Update()
    {
        if (!isOnAwake) return;
        fDelta += Time.deltaTime;
        // fDelta is reset to 0 instead of reduced by flt_speed, so the leftover time is dropped
        // and at most one frame advances per Update.
        if (fDelta > flt_speed)
        {
            fDelta = 0f;
            curFrame++;

            Play(curFrame);
        }
    }
}
