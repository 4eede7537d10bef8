// Stand-in for DOTween (DG.Tweening): the tweens the scripts call, run by the frame loop over their
// duration, with their OnStart, OnUpdate and OnComplete callbacks, and DOKill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Transform target;
        internal float duration, elapsed;
        internal bool begun;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onStart, onUpdate, onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static readonly System.Random random = new System.Random();

        // The start value is read when the tween first updates, as DOTween does.
        internal static Tweener Add(Transform target, float duration, Func<Action<float>> start)
        {
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => tween.apply = start();
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToArray()) Stubs.Engine.Guard(() => update(t, deltaTime));
        }

        static void update(Tween t, float deltaTime)
        {
            if (t.target == null)
            {
                tweens.Remove(t);
                return;
            }
            if (!t.begun)
            {
                t.begun = true;
                t.begin();
                t.onStart?.Invoke();
            }
            t.elapsed += deltaTime;
            // Progress grows linearly in this stub, with no easing, unlike DOTween, whose tweens
            // default to an OutQuad ease.
            float p = t.duration <= 0 ? 1 : Math.Min(1f, t.elapsed / t.duration);
            t.apply(p);
            t.onUpdate?.Invoke();
            if (p < 1) return;
            tweens.Remove(t);
            t.onComplete?.Invoke();
        }

        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));

        internal static float Noise() => (float)(random.NextDouble() * 2 - 1);
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// This stub ignores snapping here and in DOLocalMoveX, unlike DOTween, where true rounds
        /// values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            TweenManager.Add(target, duration, () =>
            {
                var from = target.localPosition;
                return p => target.localPosition = TweenManager.Lerp(from, endValue, p);
            });

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            TweenManager.Add(target, duration, () =>
            {
                var from = target.localPosition.x;
                return p => target.localPosition = new Vector3(TweenManager.Lerp(from, endValue, p), target.localPosition.y, target.localPosition.z);
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            TweenManager.Add(target, duration, () =>
            {
                var from = target.localScale;
                return p => target.localScale = TweenManager.Lerp(from, endValue, p);
            });

        // Stops the target's tweens where they are, without their OnComplete.
        public static int DOKill(this Component target) => TweenManager.tweens.RemoveAll(t => t.target == target);

        // Random offsets up to strength that fade out, ending where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            TweenManager.Add(target, duration, () =>
            {
                var from = target.localPosition;
                // This stub ignores vibrato, randomness and snapping and draws a fresh offset
                // every frame, on x and y only, unlike DOTween, which shakes vibrato times.
                return p => target.localPosition = p >= 1 ? from
                    : from + new Vector3(TweenManager.Noise(), TweenManager.Noise()) * (strength * (fadeOut ? 1 - p : 1));
            });

        // Swings vibrato times along punch, dying away, and ends where it started.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) =>
            TweenManager.Add(target, duration, () =>
            {
                var from = target.localPosition;
                // This stub ignores elasticity, unlike DOTween, which uses it to set how far the
                // punch swings back.
                return p => target.localPosition = from + punch * (float)(Math.Sin(p * vibrato * Math.PI) * (1 - p));
            });
    }
}
