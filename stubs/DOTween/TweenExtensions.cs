// Stand-in for DG.Tweening.TweenExtensions (DOTween): controlling a running tween (Kill, Play, Pause)
// and asking about it (IsActive, IsPlaying, IsComplete, Duration, WaitForCompletion). A tween nested
// in a sequence is controlled by its sequence: Kill/Play/Pause on it are ignored.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Kills the tween without completing it; `complete` is not acted on.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!CanControl(t))
            {
                return;
            }
            TweenManager.Kill(t);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (CanControl(t) && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (CanControl(t))
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        // Playing = not paused and not finished; a nested tween plays while its sequence does.
        public static bool IsPlaying(this Tween t)
        {
            if (t == null || !t.active)
            {
                return false;
            }
            if (t.sequenceParent != null)
            {
                return !t.isComplete && t.sequenceParent.IsPlaying();
            }
            return t.isPlaying;
        }

        // The length of one loop, or with `includeLoops` of all of them (infinite loops: +infinity).
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0f : includeLoops ? t.FullDuration : t.duration;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        // For `yield return` in a coroutine: waits while the tween is alive and not complete.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletionWait(t);
        }

        private static bool CanControl(Tween t)
        {
            if (t == null || !t.active)
            {
                return false;
            }
            // A nested tween is controlled through its sequence only (DOTween logs this at verbose level).
            return t.sequenceParent == null;
        }
    }

    internal sealed class TweenCompletionWait : CustomYieldInstruction
    {
        private readonly Tween tween;

        internal TweenCompletionWait(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return tween != null && tween.active && !tween.isComplete; }
        }
    }
}
