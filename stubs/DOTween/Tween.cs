// Stand-in for DOTween's Tween and Tweener: a value eased from its start to its end over game time, advanced each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutBack,
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal Ease ease = Ease.Linear;
        internal AnimationCurve easeCurve;
        internal Object target;
        internal float duration;
        internal float elapsed;
        internal bool active = true;

        // progress is the eased fraction, 0 at the start and 1 at the end.
        internal abstract void Apply(float progress);

        internal float Eased(float t)
        {
            if (easeCurve != null)
            {
                return easeCurve.Evaluate(t * easeCurve.EndTime);
            }
            if (ease == Ease.OutBack)
            {
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            }
            return t;
        }

        // With complete, the value jumps to its end and the completion callback runs.
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            TweenManager.Remove(this);
            if (complete)
            {
                Apply(Eased(1f));
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action<float> mApply;

        internal Tweener(Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            mApply = apply;
            TweenManager.Add(this);
        }

        internal override void Apply(float progress)
        {
            mApply(progress);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> mActive = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameUpdated += Update;
            Engine.Resetting += mActive.Clear;
        }

        public static void Add(Tween tween)
        {
            mActive.Add(tween);
        }

        public static void Remove(Tween tween)
        {
            tween.active = false;
            mActive.Remove(tween);
        }

        public static int KillTarget(Object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in mActive.ToArray())
            {
                if (ReferenceEquals(tween.target, target) && tween.active)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        private static void Update()
        {
            foreach (Tween tween in mActive.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    // Its target was destroyed: the tween goes without completing.
                    Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration <= 0f ? 1f : Mathf.Clamp01(tween.elapsed / tween.duration);
                tween.Apply(tween.Eased(t));
                if (t >= 1f)
                {
                    Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }
    }
}
