/*
 * Loads and plays three kinds of ads through the ByteDance.Union SDK: a banner, a full-screen
 * video and a reward video. The banner is driven by two flags. One records whether the menus still
 * want it; the other stops a second request while one is in flight, and lets a late load be
 * dropped. For both video kinds, a load stores the returned ad in a field and passes it to the
 * caller's callback. A show needs that stored ad: it attaches an interaction listener, plays the
 * ad and clears the field, so each play needs a fresh load. The listener classes are nested so
 * they can write the owner's private fields when the SDK reports back.
 */
using System;
using ByteDance.Union;
using UnityEngine;

/// <summary>
/// 穿山甲广告：banner, full-screen video and reward video over the ByteDance.Union SDK. Slot ids come
/// from GameLogic's PlatformSetting. A failed load hands null to the caller's callback.
/// </summary>
public class Advertising : MonoBehaviour
{
    /// <summary>
    /// Created on first use through Cls_AdNative; every load of every ad kind shares this one
    /// instance.
    /// </summary>
    private AdNative cls_AdNative;
    private RewardVideoAd cls_RewardAd;
    private FullScreenVideoAd cls_FullScreenAd;
    /// <summary>
    /// Set only by FnOnBannerLoaded while the banner is still wanted; non-null means a banner is on
    /// screen.
    /// </summary>
    private ExpressAd cls_BannerAd;

    /// <summary>
    /// Whether the menus want the banner; a banner that loads after it was disposed is dropped.
    /// </summary>
    private bool is_BannerWanted;
    /// <summary>
    /// True from the banner request until the listener reports OnError or OnExpressAdLoad; it keeps
    /// repeated calls from stacking requests.
    /// </summary>
    private bool is_BannerLoading;

    private AdNative Cls_AdNative
    {
        get
        {
            if (cls_AdNative == null)
            {
                cls_AdNative = new AdNative();
            }
            return cls_AdNative;
        }
    }

    private PlatformSetting Cls_PlatformSetting
    {
        get
        {
            // Read anew on every load, so GameLogic.Instance must exist whenever an ad is
            // requested.
            return GameLogic.Instance.Cls_PlatformSetting;
        }
    }

    #region Banner

    /// <summary>
    /// 显示Banner广告；已显示或正在加载时不再请求
    /// </summary>
    public void OnCallExpressBannerAd()
    {
        // Set before the early return, so a call made while a banner is loading still counts as
        // wanting it.
        is_BannerWanted = true;
        if (cls_BannerAd != null || is_BannerLoading)
        {
            return;
        }

        is_BannerLoading = true;
        AdSlot adSlot = new AdSlot.Builder().SetCodeId(Cls_PlatformSetting.Str_AdBannerId).Build();
        Cls_AdNative.LoadExpressBannerAd(adSlot, new ExpressAdListener(this));
    }

    /// <summary>
    /// 关闭Banner广告
    /// </summary>
    public void DisposeExpressBannerAd()
    {
        is_BannerWanted = false;
        // Only a banner already shown is disposed here; a banner still loading is disposed in
        // FnOnBannerLoaded, because the flag above is now false.
        if (cls_BannerAd != null)
        {
            cls_BannerAd.Dispose();
            cls_BannerAd = null;
        }
    }

    private void FnOnBannerLoaded(ExpressAd ad)
    {
        is_BannerLoading = false;
        // For example, a show call followed by a dispose call before the SDK answers leaves wanted
        // false, so the late ad is disposed at once and never shown.
        if (!is_BannerWanted)
        {
            ad.Dispose();
            return;
        }
        cls_BannerAd = ad;
        cls_BannerAd.ShowExpressAd();
    }

    private class ExpressAdListener : IExpressAdListener
    {
        private readonly Advertising owner;

        public ExpressAdListener(Advertising owner)
        {
            this.owner = owner;
        }

        public void OnError(int code, string message)
        {
            // A failure clears only the loading flag and leaves wanted as it was, so the next
            // OnCallExpressBannerAd sends a new request.
            owner.is_BannerLoading = false;
            Debug.Log("Banner广告加载失败: " + code + " " + message);
        }

        public void OnExpressAdLoad(ExpressAd ad)
        {
            owner.FnOnBannerLoaded(ad);
        }
    }

    #endregion

    #region FullScreenVideo

    /// <summary>
    /// 加载全屏视频广告，失败时回调null
    /// </summary>
    public void LoadFullScreenVideoAd(Action<FullScreenVideoAd> callBack)
    {
        // A loaded ad that was never shown is disposed before the new request, so at most one
        // full-screen ad is held at a time.
        if (cls_FullScreenAd != null)
        {
            cls_FullScreenAd.Dispose();
            cls_FullScreenAd = null;
        }

        AdSlot adSlot = new AdSlot.Builder().SetCodeId(Cls_PlatformSetting.Str_AdFullId).Build();
        Cls_AdNative.LoadFullScreenVideoAd(adSlot, new FullScreenVideoAdListener(this, callBack));
    }

    /// <summary>
    /// 播放已加载的全屏视频广告，关闭时回调
    /// </summary>
    public void ShowFullScreenVideoAd(Action onClose)
    {
        // Showing before a load succeeded only logs an error; onClose is never called in that
        // case.
        if (cls_FullScreenAd == null)
        {
            Debug.LogError("全屏视频广告未加载");
            return;
        }

        // The listener is attached before the ad plays, so its close event reaches onClose.
        cls_FullScreenAd.SetFullScreenVideoAdInteractionListener(new FullScreenVideoAdInteractionListener(onClose));
        cls_FullScreenAd.ShowFullScreenVideoAd();
        // An ad plays once; the next one is loaded anew.
        cls_FullScreenAd = null;
    }

    private class FullScreenVideoAdListener : IFullScreenVideoAdListener
    {
        private readonly Advertising owner;
        private readonly Action<FullScreenVideoAd> callBack;

        public FullScreenVideoAdListener(Advertising owner, Action<FullScreenVideoAd> callBack)
        {
            this.owner = owner;
            this.callBack = callBack;
        }

        public void OnError(int code, string message)
        {
            Debug.Log("全屏视频广告加载失败: " + code + " " + message);
            // On failure the field stays empty, so a later ShowFullScreenVideoAd logs an error
            // instead of playing.
            owner.cls_FullScreenAd = null;
            if (callBack != null)
            {
                callBack(null);
            }
        }

        public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
        {
            owner.cls_FullScreenAd = ad;
            if (callBack != null)
            {
                callBack(ad);
            }
        }
    }

    private class FullScreenVideoAdInteractionListener : IFullScreenVideoAdInteractionListener
    {
        private readonly Action onClose;

        public FullScreenVideoAdInteractionListener(Action onClose)
        {
            this.onClose = onClose;
        }

        public void OnAdShow()
        {
            Debug.Log("全屏视频广告显示");
        }

        public void OnAdClose()
        {
            Debug.Log("全屏视频广告关闭");
            if (onClose != null)
            {
                onClose();
            }
        }
    }

    #endregion

    #region RewardVideo

    /// <summary>
    /// 加载激励视频广告，失败时回调null
    /// </summary>
    public void LoadRewardAd(Action<RewardVideoAd> callBack)
    {
        // As with full-screen ads, an unshown reward ad is disposed before the next load replaces
        // it.
        if (cls_RewardAd != null)
        {
            cls_RewardAd.Dispose();
            cls_RewardAd = null;
        }

        AdSlot adSlot = new AdSlot.Builder().SetCodeId(Cls_PlatformSetting.Str_AdRewardId).Build();
        Cls_AdNative.LoadRewardVideoAd(adSlot, new RewardVideoAdListener(this, callBack));
    }

    /// <summary>
    /// 播放已加载的激励视频广告；看完关闭且奖励已验证时回调
    /// </summary>
    public void ShowRewardAd(Action onReward)
    {
        // Without a loaded ad nothing plays, and onReward is never called.
        if (cls_RewardAd == null)
        {
            Debug.LogError("激励视频广告未加载");
            return;
        }

        cls_RewardAd.SetRewardAdInteractionListener(new RewardAdInteractionListener(onReward));
        cls_RewardAd.ShowRewardVideoAd();
        // An ad plays once; the next one is loaded anew.
        cls_RewardAd = null;
    }

    private class RewardVideoAdListener : IRewardVideoAdListener
    {
        private readonly Advertising owner;
        private readonly Action<RewardVideoAd> callBack;

        public RewardVideoAdListener(Advertising owner, Action<RewardVideoAd> callBack)
        {
            this.owner = owner;
            this.callBack = callBack;
        }

        public void OnError(int code, string message)
        {
            Debug.Log("激励视频广告加载失败: " + code + " " + message);
            // The callback receives null, so callers must check the ad before calling
            // ShowRewardAd.
            owner.cls_RewardAd = null;
            if (callBack != null)
            {
                callBack(null);
            }
        }

        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            owner.cls_RewardAd = ad;
            if (callBack != null)
            {
                callBack(ad);
            }
        }
    }

    private class RewardAdInteractionListener : IRewardAdInteractionListener
    {
        private readonly Action onReward;
        /// <summary>
        /// Holds the result of the latest verification, until the ad is closed.
        /// </summary>
        private bool is_Rewarded;

        public RewardAdInteractionListener(Action onReward)
        {
            this.onReward = onReward;
        }

        public void OnAdShow()
        {
            Debug.Log("激励视频广告显示");
        }

        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Debug.Log("激励视频广告奖励验证: " + rewardVerify + " " + rewardName + " x" + rewardAmount);
            // A later verification overwrites an earlier one; only the last value counts when the
            // ad closes.
            is_Rewarded = rewardVerify;
        }

        public void OnAdClose()
        {
            Debug.Log("激励视频广告关闭");
            // For example, closing the ad after a verification of false, or with no verification
            // at all, grants nothing. onReward runs only when the last verification was true.
            if (is_Rewarded && onReward != null)
            {
                onReward();
            }
        }
    }

    #endregion
}
