// Stand-in for DOTween's core (DG.Tweening): tweens, tweeners and sequences that really run in the frame loop
// (advanced after Update by Time.deltaTime, or unscaled time with SetUpdate(true)) with delay, easing, loops and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    public abstract class Tween
    {
        public object target, id;
        public float timeScale = 1f;
        internal float delay, duration, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        /// <summary>
        /// New tweens always start with OutQuad and auto-kill here. DOTween takes both from
        /// DOTween.defaultEaseType and DOTween.defaultAutoKill, which can be changed.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal bool independentUpdate, autoKill = true, isRelative;
        internal bool active = true, playing = true, started, complete, nested;
        internal TweenCallback onStart, onUpdate, onComplete, onKill, onStepComplete;

        internal Tween() { TweenManager.Add(this); }
        internal abstract void Startup();
        // Sets the value for time t (0..1) of loop number `loop`.
        internal abstract void Apply(int loop, float t);
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        // Moves the tween to `e` seconds from its start (delay included), firing each callback once.
        internal void GoTo(float e)
        {
            if (!active) return;
            elapsed = e;
            if (e < delay && !started) return;
            float p = Mathf.Max(0f, e - delay);
            if (!started) { started = true; Startup(); onStart?.Invoke(); if (!active) return; }
            bool done = loops >= 0 && p >= duration * loops - 1e-5f;
            int loop = done ? Mathf.Max(0, loops - 1) : duration > 0 ? (int)(p / duration) : 0;
            float t = done ? 1f : duration > 0 ? (p - loop * duration) / duration : 1f;
            while (completedLoops < loop)
            {
                Apply(completedLoops, 1f);
                completedLoops++;
                onStepComplete?.Invoke();
                if (!active) return;
            }
            Apply(loop, t);
            onUpdate?.Invoke();
            if (done && completedLoops < loops && active) { completedLoops = loops; onStepComplete?.Invoke(); }
            if (done && !complete && active)
            {
                complete = true; playing = false;
                onComplete?.Invoke();
                if (autoKill && !nested) DoKill();
            }
        }
        internal virtual void DoRewind()
        {
            elapsed = 0; completedLoops = 0; complete = false;
            if (started) Apply(0, 0f);
        }
        internal virtual void DoKill()
        {
            if (!active) return;
            active = false; playing = false;
            onKill?.Invoke();
        }
        internal float Eased(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            return EaseCurve.Evaluate(ease, t);
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool setImmediately, bool relative);
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();
        internal readonly List<(TweenCallback callback, float at)> callbacks = new List<(TweenCallback, float)>();
        internal float lastStart;
        float lastPosition = -1f; int currentLoop;
        internal Sequence() { ease = Ease.Linear; }

        internal void Add(Tween t, float at)
        {
            t.nested = true; t.playing = true;
            items.Add((t, at)); lastStart = at;
            duration = Mathf.Max(duration, at + t.FullDuration);
        }
        internal void AddCallback(TweenCallback cb, float at) { callbacks.Add((cb, at)); duration = Mathf.Max(duration, at); }
        internal override void Startup() { }
        internal override void Apply(int loop, float t)
        {
            if (loop != currentLoop) { RewindItems(); currentLoop = loop; }
            float pos = Eased(loop, t) * duration;
            foreach (var (tween, at) in items.ToArray()) if (pos >= at || tween.started) tween.GoTo(pos - at);
            foreach (var (cb, at) in callbacks.ToArray()) if (at > lastPosition && at <= pos) cb();
            lastPosition = pos;
        }
        void RewindItems() { for (int i = items.Count - 1; i >= 0; i--) items[i].tween.DoRewind(); lastPosition = -1f; }
        internal override void DoRewind() { RewindItems(); currentLoop = 0; base.DoRewind(); }
        internal override void DoKill()
        {
            if (!active) return;
            foreach (var (tween, _) in items) tween.DoKill();
            base.DoKill();
        }
    }

    // Runs every root tween once a frame after Update; cleared when the player loop resets.
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenManager()
        {
            PlayerLoop.AfterUpdate += Update;
            PlayerLoop.OnReset += () => tweens.Clear();
        }
        internal static void Add(Tween t) => tweens.Add(t);
        internal static IEnumerable<Tween> Roots => tweens.FindAll(t => t.active && !t.nested);
        static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.target is UnityEngine.Object o && o == null) t.DoKill(); // safe mode: the target was destroyed
                else if (t.active && t.playing && !t.nested)
                    t.GoTo(t.elapsed + (t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * t.timeScale);
            tweens.RemoveAll(t => !t.active || t.nested);
        }
    }

    public static class DOTween
    {
        public static TweenerCore<float, float, Plugins.Options.FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Core.TweenValues.Float(getter, setter, endValue, duration);
        public static TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Core.TweenValues.Make<Vector2, Vector2, Plugins.Options.VectorOptions>(getter, setter, endValue, duration, v => v, (c, cur, t) => c.startValue + (c.endValue - c.startValue) * t);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Core.TweenValues.Vector(getter, setter, endValue, duration);
        public static TweenerCore<Color, Color, Plugins.Options.ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Core.TweenValues.ColorTween(getter, setter, endValue, duration, false);
        public static Sequence Sequence() => new Sequence();

        // Kills the tweens whose target or id is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false) => Each(targetOrId, t => t.Kill(complete));
        /// <summary>
        /// withCallbacks is ignored. Completing a sequence here jumps through it and fires its
        /// inserted callbacks either way, while DOTween fires them only when withCallbacks is true.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false) => Each(targetOrId, t => t.Complete());
        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (var t in TweenManager.Roots) if (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) if (!alsoCheckIfIsPlaying || t.playing) return true;
            return false;
        }
        static int Each(object targetOrId, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in TweenManager.Roots)
                if (targetOrId == null || Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) { action(t); n++; }
            return n;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal T1 origin;
        internal Func<T1, T2> capture;
        // Value for the current target value and an eased position (loop count added for incremental loops).
        internal Func<TweenerCore<T1, T2, TPlugOptions>, T1, float, T1> evaluate;
        internal bool startSet;

        internal override void Startup()
        {
            origin = getter();
            if (!startSet) startValue = capture(origin);
            startSet = true;
        }
        internal override void Apply(int loop, float t)
        {
            float e = Eased(loop, t);
            if (loopType == LoopType.Incremental) e += loop;
            setter(evaluate(this, getter(), e));
        }
        // From(): tweens from the end value to the current one.
        internal override void SetFrom(bool setImmediately, bool relative)
        {
            var current = capture(getter());
            startValue = relative ? TweenValues.Add(endValue, current) : endValue;
            endValue = current;
            startSet = true;
            if (setImmediately) setter(evaluate(this, getter(), 0f));
        }
        internal void SetFromValue(T2 from, bool setImmediately, bool relative)
        {
            startValue = relative ? TweenValues.Add(from, capture(getter())) : from;
            startSet = true;
            if (setImmediately) setter(evaluate(this, getter(), 0f));
        }
    }
}
