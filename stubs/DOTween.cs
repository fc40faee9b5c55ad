// Stand-in for DOTween (DG.Tweening): tweens of positions, scales, camera size and floats, advanced
// by the engine's frames. Each ease is a plain quadratic curve (Linear is a line; the default,
// as in DOTween, eases out).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Only five eases exist in this stub; DOTween's own Ease also has sine, cubic, quart, expo,
    /// elastic, bounce and other curves, and its numeric values differ after Linear.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal Object target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 endValue;
        internal float duration;
        private Vector3 startValue;
        private float delay;
        private float elapsed;
        private bool started;
        private Ease ease;
        private TweenCallback onComplete;

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>True once the tween has ended: it reached its end value, or its target is gone.</summary>
        internal bool Step(float deltaTime)
        {
            if (target is not null && target == null)
            {
                return true;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                startValue = getter();
            }
            float t = duration <= 0 ? 1 : (elapsed - delay) / duration;
            if (t < 1 - 1e-4f)
            {
                setter(startValue + (endValue - startValue) * Evaluate(t));
                return false;
            }
            setter(endValue);
            onComplete?.Invoke();
            return true;
        }

        private float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(null, () => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(endValue, 0, 0), duration);

        internal static Tweener Add(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            var tweener = new Tweener { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration };
            tweens.Add(tweener);
            return tweener;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tweener tweener in tweens.ToArray())
            {
                if (tweener.Step(deltaTime))
                {
                    tweens.Remove(tweener);
                }
            }
        }

        /// <summary>
        /// This stub returns nothing, unlike DOTween, whose KillAll returns the number of tweens
        /// killed.
        /// </summary>
        internal static void KillAll() => tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Add(target, () => new Vector3(target.localPosition.x, 0, 0),
                v => target.localPosition = new Vector3(v.x, target.localPosition.y, target.localPosition.z), new Vector3(endValue, 0, 0), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            DOTween.Add(target, () => new Vector3(target.orthographicSize, 0, 0), v => target.orthographicSize = v.x, new Vector3(endValue, 0, 0), duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.Add(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
    }
}
