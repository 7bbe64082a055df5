// Stand-in for the ByteDance.Union (Pangle) ad SDK: ads load after a short game time (or fail when fill is off), show for a while, then close.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class AdSlot
    {
        internal string CodeId;

        public class Builder
        {
            private string mCodeId = "";

            public Builder SetCodeId(string codeId)
            {
                mCodeId = codeId;
                return this;
            }

            public AdSlot Build()
            {
                return new AdSlot { CodeId = mCodeId };
            }
        }
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
        void OnAdClose();
    }

    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);
    }

    public interface IFullScreenVideoAdInteractionListener
    {
        void OnAdShow();
        void OnAdClose();
    }

    public interface IExpressAdListener
    {
        void OnError(int code, string message);
        void OnExpressAdLoad(ExpressAd ad);
    }

    public sealed class AdNative
    {
        // Whether the ad network has ads to give; when false every load fails. Reset sets it back to true.
        public static bool FillEnabled = true;

        // Every SDK call, in order, e.g. "LoadRewardVideoAd slot1", "RewardVideoAd.Show", "ExpressAd.Dispose".
        public static readonly List<string> Calls = new List<string>();

        internal const float LoadSeconds = 0.5f;
        internal const float ShowSeconds = 1f;
        private const int NoFillCode = 20001;

        static AdNative()
        {
            Engine.Resetting += () =>
            {
                FillEnabled = true;
                Calls.Clear();
            };
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("[ByteDance.Union] " + call);
        }

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            Record("LoadRewardVideoAd " + adSlot.CodeId);
            bool fill = FillEnabled;
            // No request is made, unlike the Pangle SDK, and the other two loads work the same
            // way. After a fixed half second of unscaled frame time, the listener gets an ad if
            // FillEnabled was true at the call, and the NoFillCode error otherwise.
            AdClock.After(LoadSeconds, () =>
            {
                if (fill)
                {
                    listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot.CodeId));
                }
                else
                {
                    Record("RewardVideoAd.Error " + NoFillCode);
                    listener.OnError(NoFillCode, "no ad to fill");
                }
            });
        }

        public void LoadFullScreenVideoAd(AdSlot adSlot, IFullScreenVideoAdListener listener)
        {
            Record("LoadFullScreenVideoAd " + adSlot.CodeId);
            bool fill = FillEnabled;
            AdClock.After(LoadSeconds, () =>
            {
                if (fill)
                {
                    listener.OnFullScreenVideoAdLoad(new FullScreenVideoAd(adSlot.CodeId));
                }
                else
                {
                    Record("FullScreenVideoAd.Error " + NoFillCode);
                    listener.OnError(NoFillCode, "no ad to fill");
                }
            });
        }

        public void LoadExpressBannerAd(AdSlot adSlot, IExpressAdListener listener)
        {
            Record("LoadExpressBannerAd " + adSlot.CodeId);
            bool fill = FillEnabled;
            AdClock.After(LoadSeconds, () =>
            {
                if (fill)
                {
                    listener.OnExpressAdLoad(new ExpressAd(adSlot.CodeId));
                }
                else
                {
                    Record("ExpressAd.Error " + NoFillCode);
                    listener.OnError(NoFillCode, "no ad to fill");
                }
            });
        }
    }

    public sealed class RewardVideoAd : IDisposable
    {
        private readonly string mCodeId;
        private IRewardAdInteractionListener mListener;

        internal RewardVideoAd(string codeId)
        {
            mCodeId = codeId;
        }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            mListener = listener;
        }

        // Shown now; after the play time the reward and the close are reported.
        public void ShowRewardVideoAd()
        {
            AdNative.Record("RewardVideoAd.Show " + mCodeId);
            IRewardAdInteractionListener listener = mListener;
            if (listener != null)
            {
                listener.OnAdShow();
            }
            // No video plays in this stub. After a fixed second the reward is always verified,
            // with amount 1 and name "reward", and then the ad closes; it can't be skipped and
            // can't fail.
            AdClock.After(AdNative.ShowSeconds, () =>
            {
                AdNative.Record("RewardVideoAd.Reward " + mCodeId);
                AdNative.Record("RewardVideoAd.Close " + mCodeId);
                if (listener != null)
                {
                    listener.OnRewardVerify(true, 1, "reward");
                    listener.OnAdClose();
                }
            });
        }

        public void Dispose()
        {
            mListener = null;
        }
    }

    public sealed class FullScreenVideoAd : IDisposable
    {
        private readonly string mCodeId;
        private IFullScreenVideoAdInteractionListener mListener;

        internal FullScreenVideoAd(string codeId)
        {
            mCodeId = codeId;
        }

        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener)
        {
            mListener = listener;
        }

        public void ShowFullScreenVideoAd()
        {
            AdNative.Record("FullScreenVideoAd.Show " + mCodeId);
            IFullScreenVideoAdInteractionListener listener = mListener;
            if (listener != null)
            {
                listener.OnAdShow();
            }
            AdClock.After(AdNative.ShowSeconds, () =>
            {
                AdNative.Record("FullScreenVideoAd.Close " + mCodeId);
                if (listener != null)
                {
                    listener.OnAdClose();
                }
            });
        }

        public void Dispose()
        {
            mListener = null;
        }
    }

    // A banner: shown until disposed.
    public sealed class ExpressAd : IDisposable
    {
        private readonly string mCodeId;

        internal ExpressAd(string codeId)
        {
            mCodeId = codeId;
        }

        public void ShowExpressAd()
        {
            // Only records the call: no banner is drawn, whereas the SDK's express banner appears
            // on screen.
            AdNative.Record("ExpressAd.Show " + mCodeId);
        }

        public void Dispose()
        {
            AdNative.Record("ExpressAd.Dispose " + mCodeId);
        }
    }

    // The SDK's own timing: callbacks after some unscaled game time, run on the frame loop.
    internal static class AdClock
    {
        private class Pending
        {
            public float Remaining;
            public Action Callback;
        }

        private static readonly List<Pending> mPending = new List<Pending>();

        static AdClock()
        {
            Engine.FrameUpdated += Update;
            Engine.Resetting += mPending.Clear;
        }

        public static void After(float seconds, Action callback)
        {
            mPending.Add(new Pending { Remaining = seconds, Callback = callback });
        }

        private static void Update()
        {
            foreach (Pending pending in mPending.ToArray())
            {
                pending.Remaining -= Time.unscaledDeltaTime;
                if (pending.Remaining <= 0f)
                {
                    mPending.Remove(pending);
                    pending.Callback();
                }
            }
        }
    }
}
