/*
 * Makes an Image pulse by moving its alpha linearly between 0 and 1 at mSpeed per second and
 * reversing at each end. Start picks a random direction and a random uniform scale from
 * mMinRandonScale up to 1. The starting alpha is either random or mFixedStartAlpha.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI控件的闪烁效果
/// </summary>
public class UIAlphaFlicker : MonoBehaviour
{
    [Header("是否是随机Alpha起点")]
    [SerializeField]
    private bool mIsRandomStartAlpha;

    [Header("随机缩放的最小缩放")]
    [SerializeField]
    private float mMinRandonScale = 0.7f;

    [Header("非随机的Alpha起点对应的起始Alpha值")]
    [SerializeField]
    private float mFixedStartAlpha = 1f;

    [Header("渐变速度")]
    [SerializeField]
    private float mSpeed = 0.3f;

    private Image selfImage; //自身的Image

    private bool isIncrease; //渐变是否是变大
    private float alpha; //alpha值

    private void Start()
    {
        selfImage = GetComponent<Image>();
        // The int form of Random.Range excludes its maximum, so it returns 0 or 1 and each
        // direction has even odds.
        isIncrease = Random.Range(0, 2) == 0 ? true : false;
        //随机缩放
        float radonScale = Random.Range(mMinRandonScale, 1f);
        transform.localScale = new Vector3(radonScale, radonScale, 1);
        if (mIsRandomStartAlpha)
        {
            //随机Alpha起点
            selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, Random.Range(0f, 1f));
        }
        else
        {
            //指定的Alpha起点
            selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, mFixedStartAlpha);
        }
    }

    private void Update()
    {
        // Alpha is read back from the Image each frame, so a colour set elsewhere carries on from
        // its new value.
        alpha = selfImage.color.a;
        if (isIncrease)
        {
            //变大
            alpha += mSpeed * Time.deltaTime;
            // At the default speed of 0.3, one full sweep takes about 3.3 seconds; the value is
            // clamped at the end before reversing, so it never leaves 0..1.
            if (alpha >= 1)
            {
                isIncrease = false;
                alpha = 1;
            }
            selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, alpha);
        }
        else
        {
            //变小
            alpha -= mSpeed * Time.deltaTime;
            if (alpha <= 0)
            {
                isIncrease = true;
                alpha = 0;
            }
            selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, alpha);
        }
    }
}
