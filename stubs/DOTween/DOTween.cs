// Stand-in for DOTween: tweens and sequences advanced by the engine's frame clock (unscaled with
// SetUpdate(true)), writing their values through to the target as they run and at the end, then
// OnComplete. Every ease runs linear. A tween whose target is destroyed stops quietly.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly Func<T2> _getter;
        private readonly Action<T2> _setter;
        private readonly Func<T2, T2, float, T2> _lerp;
        private readonly T2 _end;
        private T2 _start;

        internal TweenerCore(Func<T2> getter, Action<T2> setter, T2 end, float duration, Func<T2, T2, float, T2> lerp)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _lerp = lerp;
            this.duration = duration;
        }

        internal override void CaptureStart() => _start = _getter();
        /// <summary>
        /// Progress t is applied unchanged, so even a tween with no SetEase moves linearly here,
        /// where DOTween defaults to OutQuad.
        /// </summary>
        internal override void Apply(float t) => _setter(_lerp(_start, _end, t));
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { InBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public interface IDOTweenInit { }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true;
        internal bool unscaled;
        internal TweenCallback onComplete;
        internal bool killed, completed, started, nested;
        internal float elapsed; // time since the start, delay included

        protected Tween()
        {
            DOTween.active.Add(this);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);

        internal virtual void CaptureStart() { }
        internal abstract void Apply(float t);

        /// <summary>Moves to a time (delay excluded) and writes the value through.</summary>
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                CaptureStart();
            }
            var full = FullDuration;
            if (time >= full)
            {
                var lastLoop = Math.Max(loops, 1) - 1;
                Apply(loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0 : 1);
                if (!completed)
                {
                    completed = true;
                    onComplete?.Invoke();
                }
                return;
            }
            if (duration <= 0)
            {
                Apply(1);
                return;
            }
            var loop = (int)(time / duration);
            var t = (time - loop * duration) / duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
        }

        internal void Update(float dt)
        {
            if (completed) return;
            elapsed += dt;
            if (elapsed < delay) return;
            Goto(elapsed - delay);
            if (completed && autoKill) killed = true;
        }

        internal void Rewind()
        {
            elapsed = 0;
            completed = false;
            if (started) Apply(0);
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> _items = new List<(float, Tween)>();

        internal void Add(Tween tween)
        {
            if (tween != null)
            {
                tween.nested = true;
                if (tween.loops < 0) tween.loops = 1;
                DOTween.active.Remove(tween);
                _items.Add((duration, tween));
                duration += tween.delay + tween.FullDuration;
            }
        }

        internal void AddInterval(float interval) => duration += interval;

        internal override void Apply(float t)
        {
            var time = t * duration;
            foreach (var (start, tween) in _items)
            {
                if (time < start) break;
                var local = time - start - tween.delay;
                if (local >= 0) tween.Goto(local);
            }
        }

        internal override void CaptureStart()
        {
            foreach (var (_, tween) in _items)
            {
                tween.started = false;
                tween.completed = false;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Engine.OnFrame(UpdateAll);
            Engine.OnReset(active.Clear);
        }

        private sealed class Init_ : IDOTweenInit { }

        public static IDOTweenInit Init() => new Init_();

        public static Sequence Sequence() => new Sequence();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(() => getter(), v => setter(v), endValue, duration, Lerp);

        public static int Kill(object targetOrId)
        {
            var n = 0;
            foreach (var t in active.ToArray())
                if (!t.killed && Equals(t.target, targetOrId))
                {
                    t.Kill();
                    n++;
                }
            return n;
        }

        private static void UpdateAll()
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed)
                {
                    active.Remove(t);
                    continue;
                }
                if (t.target is UnityEngine.Object o && !o)
                {
                    t.killed = true;
                    active.Remove(t);
                    continue;
                }
                try
                {
                    t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                    t.killed = true;
                }
                if (t.killed) active.Remove(t);
            }
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

        internal static T Targeted<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null) t.killed = true;
        }

        /// <summary>Tweens here are never paused, so a rewound tween plays again at once.</summary>
        public static void Restart(this Tween t) => Rewind(t);

        public static void Rewind(this Tween t)
        {
            if (t != null && !t.killed) t.Rewind();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = t.nested && loops < 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            DOTween.Targeted(new TweenerCore<Vector3, Vector3, VectorOptions>(get, set, end, duration, Vector3.Lerp), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Targeted(new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localPosition,
                v => target.localPosition = new Vector3(v.x, target.localPosition.y, target.localPosition.z),
                new Vector3(endValue, 0, 0), duration, Vector3.Lerp), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Targeted(new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localPosition,
                v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z),
                new Vector3(0, endValue, 0), duration, Vector3.Lerp), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Fast turns each axis the shortest way round (at most 180 degrees); FastBeyond360 turns the whole way.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Targeted(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(() => target.eulerAngles,
                v => target.eulerAngles = v, endValue, duration, mode == RotateMode.Fast ? ShortestWay : Vector3.Lerp), target);

        private static Vector3 ShortestWay(Vector3 a, Vector3 b, float t) =>
            new Vector3(Mathf.LerpAngle(a.x, b.x, t), Mathf.LerpAngle(a.y, b.y, t), Mathf.LerpAngle(a.z, b.z, t));

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration) =>
            DOTween.Targeted(new TweenerCore<float, float, FloatOptions>(() => target.GetFloat(property),
                v => target.SetFloat(property, v), endValue, duration, DOTween.Lerp), target);

        /// <summary>
        /// complete is ignored here: tweens stop where they are, whereas DOTween with true first
        /// jumps them to their end values.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);
    }

    public static class DOTweenModuleUI
    {
        private static TweenerCore<Color, Color, ColorOptions> ColorTween(Graphic target, Color end, float duration, bool alphaOnly) =>
            DOTween.Targeted(new TweenerCore<Color, Color, ColorOptions>(() => target.color,
                c => target.color = alphaOnly ? new Color(target.color.r, target.color.g, target.color.b, c.a) : c,
                end, duration, Color.Lerp), target);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) => ColorTween(target, endValue, duration, false);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration) => ColorTween(target, endValue, duration, false);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) => ColorTween(target, new Color(0, 0, 0, endValue), duration, true);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) => ColorTween(target, new Color(0, 0, 0, endValue), duration, true);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Targeted(new TweenerCore<float, float, FloatOptions>(() => target.alpha, v => target.alpha = v, endValue, duration, DOTween.Lerp), target);
    }
}
