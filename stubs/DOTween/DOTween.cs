// Stand-in for DOTween (DG.Tweening), the tweening library (not available here).
// Tweens really interpolate: each is stepped on the engine stand-in's frames by Time.deltaTime and
// calls OnComplete when done; a tween whose target was destroyed is killed without its callback.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two of DOTween's many ease types are defined here; the library also has others, such as
    /// InQuad, OutBounce and InOutSine.
    /// </summary>
    public enum Ease { Linear, OutQuart }

    public abstract class Tween
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;
        static float lastSeen;

        readonly UnityEngine.Object target; readonly bool hasTarget;
        readonly float duration; float elapsed;
        readonly Action start; readonly Action<float> apply;
        bool started, done;
        internal bool autoKill = true;
        internal Ease? ease;                 // unset: DOTween's default, OutQuad
        internal TweenCallback onComplete;

        internal Tween(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            this.target = target; hasTarget = !ReferenceEquals(target, null);
            this.duration = duration; this.start = start; this.apply = apply;
            if (!hooked) { hooked = true; EngineRuntime.OnFrame += StepAll; }
            Sync();
            active.Add(this);
        }

        // Simulated time only runs backwards when EngineRuntime.Reset (tests) restarted it: the
        // tweens of the old run are dropped then, without callbacks.
        static void Sync()
        {
            if (Time.time < lastSeen) { foreach (Tween t in active) t.done = true; active.Clear(); }
            lastSeen = Time.time;
        }

        static void StepAll() { Sync(); foreach (Tween t in active.ToArray()) if (!t.done) t.Goto(t.elapsed + Time.deltaTime); }

        float Eased(float p)
        {
            if (ease == Ease.Linear) return p;
            if (ease == Ease.OutQuart) { float q = 1 - p; return 1 - q * q * q * q; }
            return p * (2 - p);
        }

        internal void Goto(float time)
        {
            if (hasTarget && target == null) { Kill(); return; }
            if (!started) { started = true; start?.Invoke(); }
            elapsed = Math.Min(time, duration);
            float p = duration <= 0 ? 1 : elapsed / duration;
            apply?.Invoke(Eased(p));
            if (p < 1) return;
            done = true;
            if (autoKill) Kill();
            onComplete?.Invoke();
        }

        internal void CompleteNow() { if (!done) Goto(duration); }
        void Kill() { done = true; active.Remove(this); }
        internal static int KillAll(UnityEngine.Object target)
        {
            Tween[] killed = active.FindAll(t => !t.done && ReferenceEquals(t.target, target)).ToArray();
            foreach (Tween t in killed) t.Kill();
            return killed.Length;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action start, Action<float> apply) : base(target, duration, start, apply) { }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = get(), p => set(Lerp(from, end, p)));
        }
    }

    // src only creates an empty sequence and plays it: it completes on the next frame.
    public class Sequence : Tween
    {
        internal Sequence() : base(null, 0f, null, null) { }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Tweener.To(null, duration, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue);
    }

    public static class ShortcutExtensions
    {
        // Kills the target's running tweens without their callbacks.
        public static int DOKill(this Component target) => Tween.KillAll(target);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweener.To(target, duration, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition; p.x = snapping ? (float)Math.Round(x) : x; target.localPosition = p;
            }, endValue);
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default;
            return new Tweener(target, duration, () => from = target.anchoredPosition, p =>
            {
                Vector2 v = new Vector2(Tweener.Lerp(from.x, endValue.x, p), Tweener.Lerp(from.y, endValue.y, p));
                target.anchoredPosition = snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Tweener.To(target, duration, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Tweener.To(target, duration, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp(endValue, 0f, 1f));
    }

    public static class TweenExtensions
    {
        // Jumps to the end and fires OnComplete (nothing if the tween already ended or was killed).
        public static void Complete(this Tween t) => t.CompleteNow();
        // Tweens play as soon as they are created.
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }
}
