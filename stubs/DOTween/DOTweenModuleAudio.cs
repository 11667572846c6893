// Stand-in for DOTween's audio module (DG.Tweening.DOTweenModuleAudio): fades an AudioSource's volume,
// targeted at the AudioSource (so DOKill on it stops the fade).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleAudio
    {
        // The end volume is kept within 0..1.
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Math.Min(Math.Max(endValue, 0f), 1f);
            return TweenManager.Create(() => target.volume, x => target.volume = x, endValue, duration, FloatPlugin.Instance, target);
        }
    }
}
