// Stand-in for DOTween's value plugins and their options (DG.Tweening.Plugins.Options): how each value type is
// captured and interpolated, plus the punch and shake paths.
using System;
using UnityEngine;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public AxisConstraint axisConstraint; public bool snapping; }
    public struct QuaternionOptions { public RotateMode rotateMode; public AxisConstraint axisConstraint; public Vector3 up; }
    public struct ColorOptions { public bool alphaOnly; }
    public struct Vector3ArrayOptions { public AxisConstraint axisConstraint; public bool snapping; }
}

namespace DG.Tweening.Core
{
    internal static class TweenValues
    {
        internal static TweenerCore<T1, T2, TO> Make<T1, T2, TO>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> capture, Func<TweenerCore<T1, T2, TO>, T1, float, T1> evaluate) where TO : struct
            => new TweenerCore<T1, T2, TO> { getter = getter, setter = setter, endValue = endValue, duration = Mathf.Max(0f, duration), capture = capture, evaluate = evaluate };

        /// <summary>
        /// FloatOptions.snapping is never read here, so the value is not rounded; in DOTween,
        /// snapping rounds the tweened value to whole numbers.
        /// </summary>
        internal static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, (c, cur, t) => c.startValue + (c.endValue - c.startValue) * t);

        // An axis constraint tweens one component and leaves the others as they are.
        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, AxisConstraint axis = AxisConstraint.None)
        {
            // VectorOptions.snapping is never read in this evaluator, so components are not
            // rounded; in DOTween, snapping rounds each tweened component to a whole number.
            var t = Make<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, v => v, (c, cur, e) =>
            {
                var v = c.startValue + (c.endValue - c.startValue) * e;
                switch (c.plugOptions.axisConstraint)
                {
                    case AxisConstraint.X: return new Vector3(v.x, cur.y, cur.z);
                    case AxisConstraint.Y: return new Vector3(cur.x, v.y, cur.z);
                    case AxisConstraint.Z: return new Vector3(cur.x, cur.y, v.z);
                    default: return v;
                }
            });
            t.plugOptions.axisConstraint = axis;
            return t;
        }

        internal static TweenerCore<Color, Color, ColorOptions> ColorTween(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, bool alphaOnly)
        {
            var t = Make<Color, Color, ColorOptions>(getter, setter, endValue, duration, v => v, (c, cur, e) =>
            {
                var v = c.startValue + (c.endValue - c.startValue) * e;
                if (c.plugOptions.alphaOnly) { cur.a = v.a; return cur; }
                return v;
            });
            t.plugOptions.alphaOnly = alphaOnly;
            return t;
        }

        internal static TweenerCore<Quaternion, Quaternion, NoOptions> Rotation(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration)
            => Make<Quaternion, Quaternion, NoOptions>(getter, setter, endValue, duration, v => v, (c, cur, e) => Quaternion.SlerpUnclamped(c.startValue, c.endValue, e));

        // Euler rotation: RotateMode.Fast turns each axis the short way (at most 180 degrees).
        internal static TweenerCore<Quaternion, Vector3, QuaternionOptions> Euler(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = Make<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, q => q.eulerAngles, (c, cur, e) =>
            {
                var d = c.endValue - c.startValue;
                if (c.plugOptions.rotateMode == RotateMode.Fast) d = new Vector3(Mathf.DeltaAngle(0, d.x), Mathf.DeltaAngle(0, d.y), Mathf.DeltaAngle(0, d.z));
                return Quaternion.Euler(c.startValue + d * e);
            });
            t.plugOptions.rotateMode = mode;
            return t;
        }

        // A path of offsets from the value at start, with equal time between points (first and last are zero).
        internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Path(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] offsets, float duration)
        {
            var t = Make<Vector3, Vector3[], Vector3ArrayOptions>(getter, setter, offsets, duration, v => offsets, (c, cur, e) =>
            {
                var p = c.endValue; int n = p.Length - 1;
                float x = Mathf.Clamp01(e) * n; int i = Mathf.Min((int)x, n - 1);
                return c.origin + p[i] + (p[i + 1] - p[i]) * (x - i);
            });
            return t;
        }
        internal static Vector3[] PunchPath(Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int n = Mathf.Max(2, (int)(vibrato * duration));
            var p = new Vector3[n + 1];
            for (int i = 1; i < n; i++) p[i] = punch * ((n - i) / (float)n) * (i % 2 == 1 ? 1f : -Mathf.Clamp01(elasticity));
            return p;
        }
        internal static Vector3[] ShakePath(Vector3 strength, float duration, int vibrato, bool fadeOut)
        {
            int n = Mathf.Max(2, (int)(vibrato * duration));
            var p = new Vector3[n + 1];
            for (int i = 1; i < n; i++) p[i] = Vector3.Scale(UnityEngine.Random.insideUnitSphere, strength) * (fadeOut ? (n - i) / (float)n : 1f);
            return p;
        }

        internal static T Add<T>(T a, T b)
        {
            switch (a)
            {
                case float f: return (T)(object)(f + (float)(object)b);
                case Vector2 v2: return (T)(object)(v2 + (Vector2)(object)b);
                case Vector3 v3: return (T)(object)(v3 + (Vector3)(object)b);
                case Color col: return (T)(object)(col + (Color)(object)b);
                default: return a;
            }
        }
    }
}
