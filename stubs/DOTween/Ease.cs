// Stand-in for DG.Tweening.Ease: the easing curves (Penner's equations; Back overshoot 1.70158, Elastic period 0.3).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// This stub lacks DOTween's Flash, InFlash, OutFlash and InOutFlash eases and its internal
    /// values.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart,
        InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic,
        InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
    }

    internal static class EaseCurve
    {
        const float Overshoot = 1.70158f, Pi = (float)Math.PI;
        static float Pow(float x, int n) => (float)Math.Pow(x, n);
        static float Exp2(float x) => (float)Math.Pow(2, x);
        static float Sqrt(float x) => (float)Math.Sqrt(Math.Max(0f, x));
        static float Sin(float x) => (float)Math.Sin(x);
        static float Cos(float x) => (float)Math.Cos(x);

        static float In(float t, int n) => Pow(t, n);
        static float Out(float t, int n) => 1f - Pow(1f - t, n);
        static float InOut(float t, int n) => t < 0.5f ? Pow(2f, n - 1) * Pow(t, n) : 1f - Pow(-2f * t + 2f, n) / 2f;

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            // Overshoot and period are fixed constants here. DOTween lets SetEase pass an
            // overshoot or amplitude and a period for each tween.
            const float c4 = 2f * Pi / 3f, c5 = 2f * Pi / 4.5f, s2 = Overshoot * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Cos(t * Pi / 2f);
                case Ease.OutSine: return Sin(t * Pi / 2f);
                case Ease.InOutSine: return -(Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                // Unset always gives OutQuad here. DOTween uses its default ease type, which is
                // OutQuad only until it is changed.
                case Ease.Unset: case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return Exp2(10f * t - 10f);
                case Ease.OutExpo: return 1f - Exp2(-10f * t);
                case Ease.InOutExpo: return t < 0.5f ? Exp2(20f * t - 10f) / 2f : (2f - Exp2(-20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Sqrt(1f - t * t);
                case Ease.OutCirc: return Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic: return -Exp2(10f * t - 10f) * Sin((t * 10f - 10.75f) * c4);
                case Ease.OutElastic: return Exp2(-10f * t) * Sin((t * 10f - 0.75f) * c4) + 1f;
                case Ease.InOutElastic: return t < 0.5f ? -(Exp2(20f * t - 10f) * Sin((20f * t - 11.125f) * c5)) / 2f : Exp2(-20f * t + 10f) * Sin((20f * t - 11.125f) * c5) / 2f + 1f;
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: return 1f + (Overshoot + 1f) * Pow(t - 1f, 3) + Overshoot * Pow(t - 1f, 2);
                case Ease.InOutBack: return t < 0.5f ? Pow(2f * t, 2) * ((s2 + 1f) * 2f * t - s2) / 2f : (Pow(2f * t - 2f, 2) * ((s2 + 1f) * (t * 2f - 2f) + s2) + 2f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }
    }
}
