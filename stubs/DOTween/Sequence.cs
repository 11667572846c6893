// Stand-in for DG.Tweening.Sequence (DOTween): a tween made of other tweens and callbacks placed on one
// timeline (Append/Insert/intervals/callbacks, see TweenSettingsExtensions). Nested tweens are driven by
// the sequence only: their own delay shifts their place, they start (read their start values) when the
// sequence reaches them, and their OnUpdate/OnComplete fire as it passes. A sequence's ease (Linear by
// default) warps its whole timeline. Once it has started it can no longer be added to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal List<SequenceItem> items = new List<SequenceItem>();
        // Where the nested tweens currently are (eased time, 0..duration).
        internal float timelinePos;
        // Callbacks placed exactly at timelinePos still have to fire (start, or after moving back).
        internal bool freshStart = true;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Add(SequenceItem item)
        {
            items.Add(item);
            if (item.end > duration)
            {
                duration = item.end;
            }
        }

        internal override bool Startup()
        {
            // Ties keep the order they were added in.
            items = items.OrderBy(item => item.start).ToList();
            return true;
        }

        internal override bool ApplyTimeline(float time, bool forward, bool callbacks)
        {
            float to = Eased(time);
            // An ease that swings back (Back, Elastic) does not move the nested tweens backwards.
            if (forward ? to < timelinePos : to > timelinePos)
            {
                to = timelinePos;
            }
            MoveTimeline(to, callbacks && forward);
            return true;
        }

        internal override void JumpTimeline(bool toEnd)
        {
            MoveTimeline(toEnd ? duration : 0f, false);
        }

        private float Eased(float time)
        {
            if (duration <= 0f)
            {
                return 0f;
            }
            float eased = EaseManager.Evaluate(easeType, time, duration) * duration;
            return Math.Min(Math.Max(eased, 0f), duration);
        }

        private void MoveTimeline(float to, bool callbacks)
        {
            float from = timelinePos;
            timelinePos = to;
            if (to >= from)
            {
                bool inclusive = freshStart;
                freshStart = false;
                for (int i = 0; i < items.Count && active; i++)
                {
                    var item = items[i];
                    if (item.callback != null)
                    {
                        if (callbacks && ((item.start > from && item.start <= to) || (inclusive && item.start == from)))
                        {
                            Fire(item.callback);
                        }
                        continue;
                    }
                    var nested = item.tween;
                    if (item.start > to || item.end < from)
                    {
                        continue;
                    }
                    if (!inclusive && item.end == from && nested.startupDone && nested.isComplete)
                    {
                        continue;
                    }
                    nested.Goto(Math.Min(to, item.end) - item.start);
                }
            }
            else
            {
                freshStart = true;
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var nested = items[i].tween;
                    if (nested == null || !nested.startupDone || items[i].start > from || items[i].end < to)
                    {
                        continue;
                    }
                    nested.Goto(Math.Max(to - items[i].start, 0f));
                }
            }
        }
    }

    // A nested tween (start..end = its place, loops included) or a callback (at start) in a Sequence.
    internal sealed class SequenceItem
    {
        internal float start;
        internal float end;
        internal Tween tween;
        internal TweenCallback callback;
    }
}
