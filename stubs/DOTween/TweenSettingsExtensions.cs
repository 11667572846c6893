// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the chained settings of a tween (ease,
// delay, loops, callbacks, From) and the building of sequences (Append, Insert, intervals, callbacks).
// Timing settings are refused once a tween has started or been nested, and a sequence can only be
// added to before it starts, as in DOTween (a warning is logged).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Sets only the ease type. DOTween's SetEase overloads that also take an overshoot or a
        /// period have no counterpart here.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
            }
            return t;
        }

        // The delay runs before the first loop; in a sequence it moves the tween's place instead.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.creationLocked)
            {
                t.delay = Math.Max(delay, 0f);
                t.elapsedDelay = 0f;
                t.delayComplete = t.delay <= 0f;
            }
            return t;
        }

        // -1 loops forever (not allowed inside a sequence, where it becomes 1).
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.creationLocked)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.creationLocked)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onUpdate = action;
            }
            return t;
        }

        // Plays from `fromValue` to the end value given at creation. `setImmediately` puts the target
        // at the from value now.
        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T2 fromValue, bool setImmediately = true)
            where TPlugOptions : struct, IPlugOptions
        {
            if (t == null || !t.active || t.creationLocked)
            {
                return t;
            }
            // The from value is always taken as given. This stub has no isRelative parameter,
            // unlike DOTween's From.
            SetFrom(t, fromValue, setImmediately);
            return t;
        }

        // Colour tweens (DOFade) take only the starting alpha.
        public static TweenerCore<Color, Color, ColorOptions> From(this TweenerCore<Color, Color, ColorOptions> t, float fromAlphaValue, bool setImmediately = true)
        {
            if (t == null || !t.active || t.creationLocked)
            {
                return t;
            }
            try
            {
                Color current = t.getter();
                SetFrom(t, new Color(current.r, current.g, current.b, fromAlphaValue), setImmediately);
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: From could not read the tween's target > " + e.Message);
            }
            return t;
        }

        private static void SetFrom<T1, T2, TPlugOptions>(TweenerCore<T1, T2, TPlugOptions> t, T2 start, bool setImmediately)
            where TPlugOptions : struct, IPlugOptions
        {
            t.startValue = start;
            t.hasFixedStart = true;
            if (setImmediately)
            {
                t.ApplyFraction(0f);
            }
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (!CanAdd(s) || !CanNest(s, t))
            {
                return s;
            }
            return Nest(s, t, s.duration);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (!CanAdd(s) || !CanNest(s, t))
            {
                return s;
            }
            return Nest(s, t, Math.Max(atPosition, 0f));
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (CanAdd(s) && interval > 0f)
            {
                s.duration += interval;
            }
            return s;
        }

        // Pushes everything already in the sequence later by `interval`.
        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (CanAdd(s) && interval > 0f)
            {
                foreach (var item in s.items)
                {
                    item.start += interval;
                    item.end += interval;
                }
                s.duration += interval;
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (CanAdd(s) && callback != null)
            {
                s.Add(new SequenceItem { start = s.duration, end = s.duration, callback = callback });
            }
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (CanAdd(s) && callback != null)
            {
                atPosition = Math.Max(atPosition, 0f);
                s.Add(new SequenceItem { start = atPosition, end = atPosition, callback = callback });
            }
            return s;
        }

        private static Sequence Nest(Sequence s, Tween t, float atPosition)
        {
            TweenManager.Unregister(t);
            atPosition += t.delay;
            t.sequenceParent = s;
            t.creationLocked = true;
            t.autoKill = false;
            t.isPlaying = true;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.delayComplete = true;
            if (t.loops < 0)
            {
                Debug.LogWarning("DOTween: infinite loops aren't allowed inside a Sequence and were changed to 1");
                t.loops = 1;
            }
            s.Add(new SequenceItem { start = atPosition, end = atPosition + t.FullDuration, tween = t });
            return s;
        }

        private static bool CanAdd(Sequence s)
        {
            if (s == null)
            {
                return false;
            }
            if (!s.active)
            {
                Debug.LogWarning("DOTween: the Sequence is inactive (killed or completed), nothing can be added to it");
                return false;
            }
            if (s.creationLocked)
            {
                Debug.LogWarning("DOTween: the Sequence has started and is now locked; add to a Sequence only before it starts");
                return false;
            }
            return true;
        }

        private static bool CanNest(Sequence s, Tween t)
        {
            if (t == null || !t.active)
            {
                Debug.LogWarning("DOTween: the tween added to a Sequence is null or inactive");
                return false;
            }
            if (t.sequenceParent != null)
            {
                Debug.LogWarning("DOTween: the tween is already nested in a Sequence");
                return false;
            }
            if (ReferenceEquals(t, s))
            {
                Debug.LogWarning("DOTween: a Sequence can't be nested in itself");
                return false;
            }
            return true;
        }
    }
}
