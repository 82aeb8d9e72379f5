// Stands in for DOTween: tweens that advance with the frame loop, ease and loop, and set their end value and fire OnComplete at their end.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist here, while DOTween's Ease also has others such as Expo, Elastic and
    /// Bounce.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutBack }

    /// <summary>
    /// DOTween also has an Incremental loop type, which this enum lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public enum ShakeRandomnessMode { Full, Harmonic }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool started, paused;
        internal Action startup;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        public bool active { get; private set; } = true;

        internal void Step()
        {
            if (!active) return;
            if (target == null)
            {
                Stop(false);
                return;
            }
            if (paused) return;
            elapsed += Time.deltaTime;
            int loop = duration > 0 ? (int)(elapsed / duration) : int.MaxValue;
            if (loop == int.MaxValue || loops >= 0 && loop >= loops)
            {
                Stop(true);
                return;
            }
            float p = (elapsed - loop * duration) / duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - p : p);
        }

        private void Apply(float p)
        {
            if (!started)
            {
                started = true;
                startup?.Invoke();
            }
            apply(DOTween.Evaluate(ease, p));
        }

        internal void Stop(bool complete)
        {
            if (!active) return;
            if (complete) Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            active = false;
            if (complete) onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.OnUpdate += Update;
            EngineLoop.OnReset += tweens.Clear;
        }

        private static void Update()
        {
            foreach (var t in tweens.ToArray()) t.Step();
            tweens.RemoveAll(t => !t.active);
        }

        internal static Tweener Make<T>(Object target, float duration, Func<T> get, Action<T> set, Func<T, float, T> at)
        {
            T start = default;
            var t = new Tweener { target = target, duration = duration };
            t.startup = () => start = get();
            t.apply = p => set(at(start, p));
            tweens.Add(t);
            return t;
        }

        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - Mathf.Cos(x * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(x * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * x) - 1f) / 2f;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - (2f - 2f * x) * (2f - 2f * x) / 2f;
                case Ease.OutBack: return 1f + 2.70158f * (x - 1f) * (x - 1f) * (x - 1f) + 1.70158f * (x - 1f) * (x - 1f);
                default: return 1f - (1f - x) * (1f - x);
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
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.paused = false;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.paused = true;
            return t;
        }

        public static void Kill(this Tween t, bool complete = false) => t?.Stop(complete);

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitWhile(() => t.active);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.alpha, v => target.alpha = v, (s, p) => Mathf.LerpUnclamped(s, endValue, p));

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, duration, () => target.position, v => target.position = Snap(v, snapping), (s, p) => Vector3.LerpUnclamped(s, endValue, p));

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, duration, () => target.localPosition, v => target.localPosition = Snap(v, snapping), (s, p) => Vector3.LerpUnclamped(s, endValue, p));

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, duration, () => target.localPosition, v => target.localPosition = Snap(v, snapping), (s, p) => new Vector3(s.x, Mathf.LerpUnclamped(s.y, endValue, p), s.z));

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, duration, () => target.rotation, v => target.rotation = v, (s, p) => Quaternion.SlerpUnclamped(s, Quaternion.Euler(endValue), p));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            target.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            DOTween.Make(target, duration, () => target.localRotation, v => target.localRotation = v, (s, p) => Quaternion.SlerpUnclamped(s, endValue, p));

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.localScale, v => target.localScale = v, (s, p) => Vector3.LerpUnclamped(s, Vector3.one * endValue, p));

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) =>
            DOTween.Make(target, duration, () => target.localPosition, v => target.localPosition = Snap(v, snapping), (s, p) => s + Punch(punch, p, vibrato, elasticity)).SetEase(Ease.Linear);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.Make(target, duration, () => target.localScale, v => target.localScale = v, (s, p) => s + Punch(punch, p, vibrato, elasticity)).SetEase(Ease.Linear);

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            int n = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
            var keys = new Vector3[n + 1];
            var dir = RandomDirection();
            for (int i = 1; i < n; i++)
            {
                dir = randomnessMode == ShakeRandomnessMode.Harmonic
                    ? (-dir + RandomDirection() * (randomness / 180f)).normalized
                    : Vector3.Slerp(-dir, RandomDirection(), Mathf.Clamp01(randomness / 180f)).normalized;
                keys[i] = dir * (strength * (fadeOut ? 1f - (float)i / n : 1f));
            }
            return DOTween.Make(target, duration, () => target.localRotation, v => target.localRotation = v, (s, p) =>
            {
                float x = p * n;
                int k = Mathf.Min((int)x, n - 1);
                return s * Quaternion.Euler(Vector3.Lerp(keys[k], keys[k + 1], x - k));
            }).SetEase(Ease.Linear);
        }

        private static Vector3 Punch(Vector3 punch, float p, int vibrato, float elasticity)
        {
            float s = Mathf.Sin(p * Mathf.PI * Mathf.Max(1, vibrato));
            return punch * ((s < 0f ? s * elasticity : s) * (1f - p));
        }

        private static Vector3 RandomDirection() => new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;

        private static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
    }
}
