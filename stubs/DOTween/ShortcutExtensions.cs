// Stand-in for DOTween's shortcut extensions: tweens of positions, scale, colours and volume from their current value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.anchoredPosition;
            return new Tweener(target, duration, p => target.anchoredPosition = Vector2.LerpUnclamped(start, endValue, p));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return new Tweener(target, duration, p => target.position = Vector3.LerpUnclamped(start, endValue, p));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.y;
            return new Tweener(target, duration, p =>
            {
                Vector3 position = target.localPosition;
                position.y = Mathf.LerpUnclamped(start, endValue, p);
                target.localPosition = position;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return new Tweener(target, duration, p => target.localScale = Vector3.LerpUnclamped(start, endValue, p));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = target.color;
            return new Tweener(target, duration, p => target.color = Color.LerpUnclamped(start, endValue, p));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float start = target.volume;
            return new Tweener(target, duration, p => target.volume = Mathf.LerpUnclamped(start, endValue, p));
        }

        // Stops every tween on this target where it is.
        public static void DOKill(this Component target)
        {
            // DOTween's DOKill takes a complete flag and returns how many tweens it killed; this
            // one returns nothing and never completes the tweens it stops.
            TweenManager.KillTarget(target);
        }
    }
}
