// Stand-in for DOTween: the tweens the game's scripts start, run linearly over Engine.Frame's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Action<float> apply;
        internal Action onComplete;

        internal void Complete()
        {
            apply(1);
            onComplete?.Invoke();
        }
    }

    public class Tweener<T> : Tween
    {
        internal T from;
        internal bool hasFrom;

        public Tweener<T> SetTarget(object target) { this.target = target; return this; }
        public Tweener<T> SetDelay(float delay) { this.delay = delay; return this; }
        /// <summary>
        /// The ease is ignored, so every tween here runs linearly; DOTween applies the chosen ease,
        /// OutQuad by default.
        /// </summary>
        public Tweener<T> SetEase(Ease ease) => this;
        public Tweener<T> From(T from) { this.from = from; hasFrom = true; return this; }
        public Tweener<T> OnComplete(Action action) { onComplete = action; return this; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new();

        public static void Kill(object target, bool complete = false)
        {
            foreach (var tween in tweens.ToArray())
                if (tween.target == target && tweens.Remove(tween) && complete) tween.Complete();
        }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween) || (tween.elapsed += deltaTime) < tween.delay) continue;
                float progress = (tween.elapsed - tween.delay) / tween.duration;
                if (progress < 1) tween.apply(progress);
                else if (tweens.Remove(tween)) tween.Complete();
            }
        }

        // Starts from the value it finds when its delay is over, unless From gave one.
        internal static Tweener<T> To<T>(Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var tween = new Tweener<T> { duration = duration };
            tween.apply = progress =>
            {
                if (!tween.hasFrom) (tween.from, tween.hasFrom) = (get(), true);
                set(lerp(tween.from, endValue, progress));
            };
            tweens.Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        private static float Lerp(float from, float to, float progress) => from + (to - from) * progress;

        public static Tweener<float> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, alpha => target.alpha = alpha, endValue, duration, Lerp);

        // Types the end value out over the start value.
        public static Tweener<string> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true) =>
            DOTween.To(() => target.text, text => target.text = text, endValue, duration, (from, to, progress) =>
            {
                // The richTextEnabled argument plays no part here, while DOTween's DOText reads
                // rich text tags as markup when it is true.
                int typed = (int)(to.Length * progress);
                return to[..typed] + (from.Length > typed ? from[typed..] : "");
            });

        // These move anchoredPosition along one axis only.
        public static Tweener<Vector2> DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            DOTween.To(() => target.anchoredPosition, position => target.anchoredPosition = target.anchoredPosition with { x = position.x },
                new Vector2(endValue, 0), duration, (from, to, progress) => to with { x = Lerp(from.x, to.x, progress) });

        public static Tweener<Vector2> DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            DOTween.To(() => target.anchoredPosition, position => target.anchoredPosition = target.anchoredPosition with { y = position.y },
                new Vector2(0, endValue), duration, (from, to, progress) => to with { y = Lerp(from.y, to.y, progress) });
    }
}
