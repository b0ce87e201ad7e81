// Stand-in for DOTween's Ease types and their curves. The flash eases go to the end value and back, ending on
// it after FlashCount legs: Flash evenly, InFlash with growing, OutFlash with shrinking swings.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        InExpo,
        OutExpo,
        OutQuad,
        OutCubic,
        OutQuint,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
    }

    static class EaseCurve
    {
        const int FlashCount = 3;

        /// <summary>
        /// The eased fraction for the time fraction t in [0, 1].
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.Flash: return Swing(t);
                case Ease.InFlash: return Swing(t) * t;
                case Ease.OutFlash: return 1f - (1f - Swing(t)) * (1f - t);
                case Ease.InOutFlash: return t < 0.5f ? Swing(t) * t : 1f - (1f - Swing(t)) * (1f - t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        /// <summary>
        /// A triangle wave between the start (0) and the end (1), FlashCount legs long, ending on 1.
        /// </summary>
        static float Swing(float t)
        {
            float p = t * FlashCount;
            int leg = (int)p;
            float f = p - leg;
            return leg % 2 == 0 ? f : 1f - f;
        }
    }
}
