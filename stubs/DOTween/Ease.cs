// Stand-in for the DOTween tween library: Ease, LoopType, RotateMode and the ease curves.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's Ease also starts with Unset and has more curves, such as InBack, OutBack and
    /// InBounce. Here Linear is 0, so a default Ease is Linear.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuint, OutQuint,
        InOutExpo,
        OutCirc,
        InElastic, OutElastic,
        OutBounce
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public delegate void TweenCallback();

    internal static class EaseCurves
    {
        // The usual curves (Penner's): x is the time fraction 0..1, the result the value fraction.
        public static float Evaluate(Ease ease, float x)
        {
            const double Pi = Math.PI;
            double t = x;
            switch (ease)
            {
                case Ease.InSine: return (float)(1 - Math.Cos(t * Pi / 2));
                case Ease.OutSine: return (float)Math.Sin(t * Pi / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Pi * t) - 1) / 2);
                case Ease.InQuad: return (float)(t * t);
                case Ease.OutQuad: return (float)(1 - (1 - t) * (1 - t));
                case Ease.InOutQuad: return (float)(t < 0.5 ? 2 * t * t : 1 - Math.Pow(-2 * t + 2, 2) / 2);
                case Ease.InCubic: return (float)(t * t * t);
                case Ease.OutCubic: return (float)(1 - Math.Pow(1 - t, 3));
                case Ease.InOutCubic: return (float)(t < 0.5 ? 4 * t * t * t : 1 - Math.Pow(-2 * t + 2, 3) / 2);
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.OutQuint: return (float)(1 - Math.Pow(1 - t, 5));
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return x;
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InElastic:
                    if (t <= 0 || t >= 1) return x;
                    return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Pi / 3)));
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return x;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Pi / 3)) + 1);
                case Ease.OutBounce: return OutBounce(t);
                default: return x;
            }
        }

        static float OutBounce(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return (float)(n * t * t);
            if (t < 2 / d) { t -= 1.5 / d; return (float)(n * t * t + 0.75); }
            if (t < 2.5 / d) { t -= 2.25 / d; return (float)(n * t * t + 0.9375); }
            t -= 2.625 / d;
            return (float)(n * t * t + 0.984375);
        }
    }
}
