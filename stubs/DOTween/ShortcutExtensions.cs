// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): tweens of a Transform (scale, position, local
// position, rotation, punch, shake), targeted at the Transform, and DOKill for a component's tweens.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Create(() => target.localScale, x => target.localScale = x, endValue, duration, Vector3Plugin.Instance, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = TweenManager.Create(() => target.position, x => target.position = x, endValue, duration, Vector3Plugin.Instance, target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = TweenManager.Create(() => target.localPosition, x => target.localPosition = x, endValue, duration, Vector3Plugin.Instance, target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        // Rotates to the given Euler angles (world rotation).
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = TweenManager.Create(() => target.rotation, x => target.rotation = x, endValue, duration, QuaternionPlugin.Instance, target);
            t.plugOptions.rotateMode = mode;
            return t;
        }

        // Swings the local scale towards `punch` and back, `vibrato` times, ending on the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var plugin = new PunchPlugin(punch, vibrato, elasticity);
            var t = TweenManager.Create(() => target.localScale, x => target.localScale = x, Vector3.zero, duration, plugin, target);
            t.easeType = Ease.Linear;
            return t;
        }

        // Shakes the position randomly within `strength`, ending on the start position.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var plugin = new ShakePlugin(strength, vibrato, randomness, fadeOut);
            var t = TweenManager.Create(() => target.position, x => target.position = x, Vector3.zero, duration, plugin, target);
            t.plugOptions.snapping = snapping;
            t.easeType = Ease.Linear;
            return t;
        }

        // Kills the tweens targeted at this component (the shortcuts target the object they animate).
        public static int DOKill(this Component target)
        {
            return TweenManager.KillByTarget(target);
        }
    }
}
