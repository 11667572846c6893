// Stand-in for DOTween's sprite module (DG.Tweening.DOTweenModuleSprite): fades a SpriteRenderer's
// colour alpha, targeted at the SpriteRenderer.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            var t = TweenManager.Create(() => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, ColorPlugin.Instance, target);
            t.plugOptions.alphaOnly = true;
            return t;
        }
    }
}
