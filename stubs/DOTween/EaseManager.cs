// Stand-in for DOTween's easing (DG.Tweening.Core.Easing): evaluates an Ease curve (Robert Penner's
// formulas) for a time inside a duration. The result is the eased fraction, 0 at the start and 1 at the
// end; Back and Elastic go beyond that range on the way. Unset evaluates as OutQuad, DOTween's default.
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        /// <summary>
        /// DOTween's default overshoot for the Back eases. Here it is a fixed constant, whereas
        /// DOTween lets each tween set its own overshoot through SetEase.
        /// </summary>
        private const float BackOvershoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2.0);
        private const float TwoPi = (float)(Math.PI * 2.0);

        /// <summary>
        /// Takes no overshoot or period, unlike DOTween's Evaluate, so every Back and Elastic curve
        /// here follows the constants in this class.
        /// </summary>
        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0f)
            {
                return 1f;
            }

            float x = time / duration;
            if (x <= 0f)
            {
                x = 0f;
            }
            else if (x >= 1f)
            {
                x = 1f;
            }

            switch (ease)
            {
                case Ease.Linear:
                    return x;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(x * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(x * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * x) - 1f);
                case Ease.InQuad:
                    return x * x;
                case Ease.InOutQuad:
                    return x < 0.5f ? 2f * x * x : 1f - Pow(-2f * x + 2f, 2) / 2f;
                case Ease.InCubic:
                    return x * x * x;
                case Ease.OutCubic:
                    return 1f - Pow(1f - x, 3);
                case Ease.InOutCubic:
                    return x < 0.5f ? 4f * x * x * x : 1f - Pow(-2f * x + 2f, 3) / 2f;
                case Ease.InQuart:
                    return Pow(x, 4);
                case Ease.OutQuart:
                    return 1f - Pow(1f - x, 4);
                case Ease.InOutQuart:
                    return x < 0.5f ? 8f * Pow(x, 4) : 1f - Pow(-2f * x + 2f, 4) / 2f;
                case Ease.InQuint:
                    return Pow(x, 5);
                case Ease.OutQuint:
                    return 1f - Pow(1f - x, 5);
                case Ease.InOutQuint:
                    return x < 0.5f ? 16f * Pow(x, 5) : 1f - Pow(-2f * x + 2f, 5) / 2f;
                case Ease.InExpo:
                    return x == 0f ? 0f : (float)Math.Pow(2.0, 10.0 * x - 10.0);
                case Ease.OutExpo:
                    return x == 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * x);
                case Ease.InOutExpo:
                    if (x == 0f || x == 1f)
                    {
                        return x;
                    }
                    return x < 0.5f
                        ? (float)Math.Pow(2.0, 20.0 * x - 10.0) / 2f
                        : (2f - (float)Math.Pow(2.0, -20.0 * x + 10.0)) / 2f;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - x * x);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (x - 1f) * (x - 1f));
                case Ease.InOutCirc:
                    return x < 0.5f
                        ? (1f - (float)Math.Sqrt(1f - 4f * x * x)) / 2f
                        : ((float)Math.Sqrt(1f - Pow(-2f * x + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic:
                    return 1f - OutElastic(1f - x);
                case Ease.OutElastic:
                    return OutElastic(x);
                case Ease.InOutElastic:
                    return x < 0.5f
                        ? (1f - OutElastic(1f - 2f * x)) / 2f
                        : (1f + OutElastic(2f * x - 1f)) / 2f;
                case Ease.InBack:
                    return x * x * ((BackOvershoot + 1f) * x - BackOvershoot);
                case Ease.OutBack:
                {
                    float y = x - 1f;
                    return y * y * ((BackOvershoot + 1f) * y + BackOvershoot) + 1f;
                }
                case Ease.InOutBack:
                {
                    const float s = BackOvershoot * 1.525f;
                    return x < 0.5f
                        ? Pow(2f * x, 2) * ((s + 1f) * 2f * x - s) / 2f
                        : (Pow(2f * x - 2f, 2) * ((s + 1f) * (2f * x - 2f) + s) + 2f) / 2f;
                }
                case Ease.InBounce:
                    return 1f - OutBounce(1f - x);
                case Ease.OutBounce:
                    return OutBounce(x);
                case Ease.InOutBounce:
                    return x < 0.5f
                        ? (1f - OutBounce(1f - 2f * x)) / 2f
                        : (1f + OutBounce(2f * x - 1f)) / 2f;
                default:
                    // OutQuad (also for Unset)
                    return 1f - (1f - x) * (1f - x);
            }
        }

        private static float Pow(float x, int n)
        {
            float r = 1f;
            for (int i = 0; i < n; i++)
            {
                r *= x;
            }
            return r;
        }

        // Decaying sine with a period of 0.3 of the duration: overshoots 1 and settles on it.
        private static float OutElastic(float x)
        {
            if (x <= 0f)
            {
                return 0f;
            }
            if (x >= 1f)
            {
                return 1f;
            }
            const float period = 0.3f;
            const float shift = period / 4f;
            return (float)Math.Pow(2.0, -10.0 * x) * (float)Math.Sin((x - shift) * TwoPi / period) + 1f;
        }

        private static float OutBounce(float x)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (x < 1f / d)
            {
                return n * x * x;
            }
            if (x < 2f / d)
            {
                x -= 1.5f / d;
                return n * x * x + 0.75f;
            }
            if (x < 2.5f / d)
            {
                x -= 2.25f / d;
                return n * x * x + 0.9375f;
            }
            x -= 2.625f / d;
            return n * x * x + 0.984375f;
        }
    }
}
