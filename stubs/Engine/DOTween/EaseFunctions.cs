// Stand-in for DOTween's ease equations: the eases of the Ease enum as functions of the time fraction.
using System;

namespace DG.Tweening
{
    internal static class EaseFunctions
    {
        private const float BackOvershoot = 1.70158f * 1.525f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InOutBack:
                    if (t < 0.5f)
                    {
                        float a = 2f * t;
                        return a * a * ((BackOvershoot + 1f) * a - BackOvershoot) / 2f;
                    }
                    float b = 2f * t - 2f;
                    return (b * b * ((BackOvershoot + 1f) * b + BackOvershoot) + 2f) / 2f;
                default:
                    // Every other ease plays linear in this stub, unlike DOTween.
                    return t;
            }
        }
    }
}
