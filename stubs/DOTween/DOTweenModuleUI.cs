// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): tweens of CanvasGroup alpha, Image
// alpha/colour/fill amount and RectTransform anchored position, targeted at the component.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenManager.Create(() => target.alpha, x => target.alpha = x, endValue, duration, FloatPlugin.Instance, target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            var t = TweenManager.Create(() => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, ColorPlugin.Instance, target);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return TweenManager.Create(() => target.color, x => target.color = x, endValue, duration, ColorPlugin.Instance, target);
        }

        // The end value is kept within 0..1.
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Min(Math.Max(endValue, 0f), 1f);
            return TweenManager.Create(() => target.fillAmount, x => target.fillAmount = x, endValue, duration, FloatPlugin.Instance, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = TweenManager.Create(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration, Vector3Plugin.Instance, target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        // Only y moves; x keeps its current value.
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var t = TweenManager.Create(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0f, endValue), duration, Vector2Plugin.Instance, target);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            return t;
        }
    }
}
