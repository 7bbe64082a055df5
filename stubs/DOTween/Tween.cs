// Stand-in for DOTween's Tweener: a value eased from its start to its end over game time, advanced each frame.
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

    public class Tweener
    {
        public TweenCallback onComplete;

        /// <summary>
        /// Tweens start with a linear ease here, while DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal AnimationCurve easeCurve;
        internal readonly Object target;
        internal readonly float duration;
        internal float elapsed;
        internal bool active = true;

        // Called with the eased fraction, 0 at the start and 1 at the end.
        internal readonly Action<float> Apply;

        internal Tweener(Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            Apply = apply;
            TweenManager.Add(this);
        }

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

        // Stops where it is; the completion callback does not run.
        public void Kill(bool complete = false)
        {
            TweenManager.Remove(this);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tweener> mActive = new List<Tweener>();

        static TweenManager()
        {
            Engine.FrameUpdated += Update;
            Engine.Resetting += mActive.Clear;
        }

        public static void Add(Tweener tween)
        {
            mActive.Add(tween);
        }

        public static void Remove(Tweener tween)
        {
            tween.active = false;
            mActive.Remove(tween);
        }

        public static void KillTarget(Object target)
        {
            foreach (Tweener tween in mActive.ToArray())
            {
                if (ReferenceEquals(tween.target, target))
                {
                    Remove(tween);
                }
            }
        }

        private static void Update()
        {
            foreach (Tweener tween in mActive.ToArray())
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
        public static Tweener OnComplete(this Tweener t, TweenCallback action)
        {
            t.onComplete = action;
            return t;
        }

        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        public static Tweener SetEase(this Tweener t, AnimationCurve animCurve)
        {
            t.easeCurve = animCurve;
            return t;
        }
    }
}
