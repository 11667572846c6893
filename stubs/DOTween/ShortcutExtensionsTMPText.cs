// Stand-in for DOTween Pro's TextMesh Pro shortcuts (DG.Tweening.ShortcutExtensionsTMPText): fades a
// TMP_Text's colour alpha, targeted at the text component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
        {
            var t = TweenManager.Create(() => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, ColorPlugin.Instance, target);
            t.plugOptions.alphaOnly = true;
            return t;
        }
    }
}
