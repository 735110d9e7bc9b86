// Stand-in for DOTween's extension methods: tween settings and control (TweenSettingsExtensions, TweenExtensions) and
// the shortcuts the game calls on Transform, Rigidbody, UI graphics and TextMeshPro texts.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = Mathf.Max(0f, delay); return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        // From(): the tween goes from its end value to the value the target has now (set at once by default).
        public static T From<T>(this T t) where T : Tweener { t.SetFrom(true, false); return t; }
        public static T From<T>(this T t, bool isRelative) where T : Tweener { t.SetFrom(true, isRelative); return t; }
        public static T From<T>(this T t, bool setImmediately, bool isRelative) where T : Tweener { t.SetFrom(setImmediately, isRelative); return t; }
        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T2 fromValue, bool setImmediately = true, bool isRelative = false) where TPlugOptions : struct
        { t.SetFromValue(fromValue, setImmediately, isRelative); return t; }
        // From(float) on a Vector3 tween: the value for every axis (only the constrained one matters for DOMoveY etc.).
        public static TweenerCore<Vector3, Vector3, VectorOptions> From(this TweenerCore<Vector3, Vector3, VectorOptions> t, float fromValue, bool setImmediately = true, bool isRelative = false)
        { t.SetFromValue(new Vector3(fromValue, fromValue, fromValue), setImmediately, isRelative); return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(t, s.duration); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(t, s.lastStart); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(t, atPosition); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(callback, s.duration); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.AddCallback(callback, atPosition); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t == null || !t.active) return; if (complete) t.Complete(); t.DoKill(); }
        public static void Complete(this Tween t) { if (t != null && t.active && t.loops >= 0 && !t.nested) t.GoTo(t.FullDuration); }
        public static T Play<T>(this T t) where T : Tween { t.playing = t.active && !t.complete; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        /// <summary>
        /// This stub ignores includeDelay. In DOTween, false rewinds to the point just after the
        /// delay.
        /// </summary>
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t == null || !t.active) return; t.DoRewind(); t.playing = false; }
        /// <summary>
        /// includeDelay is ignored here, so the delay always plays again. In DOTween, passing false
        /// restarts without it.
        /// </summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active) return;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.DoRewind(); t.playing = true;
        }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.complete;
        // Yield it in a coroutine: waits until the tween completes or is killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);
        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;
            public WaitForTween(Tween t) { tween = t; }
            public override bool keepWaiting => tween.active && !tween.complete;
        }
    }

    public static class ShortcutExtensions
    {
        static T On<T>(T tween, object target) where T : Tween { tween.target = target; return tween; }

        /// <summary>
        /// Every shortcut here ignores snapping. In DOTween, true rounds the tweened values to
        /// whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => On(TweenValues.Vector(() => target.position, x => target.position = x, endValue, duration), target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => On(TweenValues.Vector(() => target.position, x => target.position = x, new Vector3(0, 0, endValue), duration, AxisConstraint.Z), target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => On(TweenValues.Vector(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => On(TweenValues.Vector(() => target.localPosition, x => target.localPosition = x, new Vector3(0, endValue, 0), duration, AxisConstraint.Y), target);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => On(TweenValues.Euler(() => target.rotation, x => target.rotation = x, endValue, duration, mode), target);
        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => On(TweenValues.Rotation(() => target.rotation, x => target.rotation = x, endValue, duration), target);
        public static TweenerCore<Quaternion, Quaternion, NoOptions> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => On(TweenValues.Rotation(() => target.localRotation, x => target.localRotation = x, endValue, duration), target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => On(TweenValues.Vector(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
            => On(TweenValues.Vector(() => target.localScale, x => target.localScale = x, new Vector3(endValue, 0, 0), duration, AxisConstraint.X), target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
            => On(TweenValues.Vector(() => target.localScale, x => target.localScale = x, new Vector3(0, endValue, 0), duration, AxisConstraint.Y), target);

        // Punch: swings around the start rotation with decaying strength and ends where it started.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => On(TweenValues.Path(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), TweenValues.PunchPath(punch, duration, vibrato, elasticity), duration), target);
        /// <summary>
        /// randomness is never passed on here. In DOTween it sets how far each shake's direction
        /// may vary at random.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => On(TweenValues.Path(() => target.localPosition, x => target.localPosition = x, TweenValues.ShakePath(strength, duration, vibrato, fadeOut), duration), target).SetEase(Ease.Linear);
        // Blendable: moves by the delta of its own progress, so several blendable tweens on one target add up.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            var to = Vector3.zero;
            return On(TweenValues.Vector(() => to, x => { var diff = x - to; to = x; target.localPosition += diff; }, byValue, duration), target);
        }

        // Completes / kills every tween whose target is this component; returns how many.
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false)
            => On(TweenValues.Vector(() => target.position, target.MovePosition, endValue, duration), target);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Rigidbody target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => On(TweenValues.Euler(() => target.rotation, target.MoveRotation, endValue, duration, mode), target);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
            => On(TweenValues.ColorTween(() => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration, true), target);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMPro.TMP_Text target, float endValue, float duration)
            => On(TweenValues.ColorTween(() => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration, true), target);
    }
}
