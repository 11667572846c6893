// Stand-in for DG.Tweening.Tween and DG.Tweening.Tweener (DOTween): the base of every tween and sequence.
// A tween has a timeline of `duration` seconds played `loops` times (Restart or Yoyo; -1 = forever),
// after an optional delay. TweenManager advances top-level tweens on the player loop; a Sequence moves
// the tweens nested in it. Moving along the timeline applies the eased value and fires OnUpdate and,
// at the end, OnComplete; callbacks that throw are logged as warnings, as DOTween's safe mode does.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        internal float elapsedDelay;
        internal bool delayComplete = true;
        internal Ease easeType;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        // Set when the tween first runs or is nested: from then on its timing can't be changed.
        internal bool creationLocked;
        internal Sequence sequenceParent;
        // Position on the tween's own timeline, all loops included and the delay excluded.
        internal float fullPosition;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        internal Tween()
        {
        }

        // False once the tween has been killed (or completed and auto-killed, or its sequence was).
        public bool active { get; internal set; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Captures the start values. False if the target is gone or the getter threw.
        internal abstract bool Startup();

        // Moves the timeline of one loop to `time` (0..duration): tweeners apply their eased value,
        // sequences move their nested tweens and fire their callbacks (when `forward` and `callbacks`).
        internal abstract bool ApplyTimeline(float time, bool forward, bool callbacks);

        // Moves the timeline straight to its start or end between two loops, without callbacks.
        internal virtual void JumpTimeline(bool toEnd)
        {
        }

        internal bool IsTargetDestroyed()
        {
            // A destroyed UnityEngine.Object compares equal to null.
            var unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        // Goes to `to` on the full timeline (clamped), passing through every loop in between.
        // Returns false when the tween failed and must be killed.
        internal bool Goto(float to)
        {
            if (!startupDone)
            {
                if (duration <= 0f)
                {
                    duration = 0f;
                    loops = 1;
                }
                if (!Startup())
                {
                    return false;
                }
                startupDone = true;
            }

            float total = FullDuration;
            if (to < 0f)
            {
                to = 0f;
            }
            if (to > total)
            {
                to = total;
            }

            float from = fullPosition;
            bool forward = to >= from;
            Split(from, out int loopIndex, out float _);
            Split(to, out int toLoop, out float toLocal);
            fullPosition = to;

            if (forward)
            {
                while (loopIndex < toLoop)
                {
                    bool ok = Segment(loopIndex, duration, true);
                    if (!active)
                    {
                        return true;
                    }
                    if (!ok)
                    {
                        return false;
                    }
                    loopIndex++;
                    if (loopType == LoopType.Restart)
                    {
                        JumpTimeline(false);
                    }
                }
                bool done = Segment(toLoop, toLocal, true);
                if (!active)
                {
                    return true;
                }
                if (!done)
                {
                    return false;
                }
            }
            else
            {
                while (loopIndex > toLoop)
                {
                    Segment(loopIndex, 0f, false);
                    loopIndex--;
                    if (loopType == LoopType.Restart)
                    {
                        JumpTimeline(true);
                    }
                }
                Segment(toLoop, toLocal, false);
            }

            if (!active)
            {
                return true;
            }

            bool wasComplete = isComplete;
            isComplete = to >= total;
            Fire(onUpdate);
            if (forward && isComplete && !wasComplete && active)
            {
                Fire(onComplete);
            }
            return true;
        }

        private void Split(float position, out int loopIndex, out float local)
        {
            if (position >= FullDuration || duration <= 0f)
            {
                loopIndex = Math.Max(loops, 1) - 1;
                local = duration;
                return;
            }
            loopIndex = (int)Math.Floor(position / duration);
            local = position - loopIndex * duration;
            if (local < 0f)
            {
                local = 0f;
            }
            else if (local > duration)
            {
                local = duration;
            }
        }

        // Runs one loop's part of the move: odd Yoyo loops play the timeline backwards.
        private bool Segment(int loopIndex, float local, bool forward)
        {
            bool mirrored = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float time = mirrored ? duration - local : local;
            return ApplyTimeline(time, forward != mirrored, forward && !mirrored);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was silently taken care of > " + e.Message + "\n" + e.StackTrace);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            easeType = Ease.OutQuad;
        }
    }
}
