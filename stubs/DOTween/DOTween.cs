// Stand-in for DG.Tweening.DOTween (DOTween): creates sequences and generic value tweens, and validates
// tweens. TweenManager is the engine: it keeps the playing top-level tweens and advances them
// by Time.deltaTime on every frame (EngineLoop.Updating), after their delay; a finished tween is killed
// (auto-kill). Tweens whose target object has been destroyed are killed without callbacks.
// EngineLoop.Reset() drops every tween.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            TweenManager.Register(sequence);
            return sequence;
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return TweenManager.Create(getter, setter, endValue, duration, IntPlugin.Instance, null);
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Create(getter, setter, endValue, duration, FloatPlugin.Instance, null);
        }

        // Kills the tweens whose target has been destroyed; returns how many.
        public static int Validate()
        {
            int count = 0;
            foreach (var tween in TweenManager.Snapshot())
            {
                if (tween.active && tween.IsTargetDestroyed())
                {
                    TweenManager.Despawn(tween);
                    count++;
                }
            }
            return count;
        }
    }

    internal static class TweenManager
    {
        // Top-level tweens (not nested in a sequence), in creation order.
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.Updating += Update;
            EngineLoop.Resetting += Clear;
        }

        internal static void Register(Tween tween)
        {
            tween.active = true;
            tweens.Add(tween);
        }

        internal static TweenerCore<T1, T2, TPlugOptions> Create<T1, T2, TPlugOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, TweenPlugin<T1, T2, TPlugOptions> plugin, object target)
            where TPlugOptions : struct, IPlugOptions
        {
            var tween = new TweenerCore<T1, T2, TPlugOptions>();
            tween.getter = getter;
            tween.setter = setter;
            tween.endValue = endValue;
            tween.duration = Math.Max(duration, 0f);
            tween.plugin = plugin;
            tween.target = target;
            Register(tween);
            return tween;
        }

        internal static Tween[] Snapshot()
        {
            return tweens.ToArray();
        }

        internal static List<Tween> TweensOf(object target)
        {
            var result = new List<Tween>();
            if (target == null)
            {
                return result;
            }
            foreach (var tween in tweens)
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    result.Add(tween);
                }
            }
            return result;
        }

        // Takes a tween out of the top-level list because a sequence now drives it.
        internal static void Unregister(Tween tween)
        {
            tweens.Remove(tween);
        }

        // Kills without callbacks (nested tweens of a sequence go with it).
        internal static void Despawn(Tween tween)
        {
            Deactivate(tween);
            tweens.Remove(tween);
        }

        internal static void Kill(Tween tween)
        {
            if (tween.active)
            {
                Despawn(tween);
            }
        }

        internal static int KillByTarget(object target)
        {
            var found = TweensOf(target);
            foreach (var tween in found)
            {
                Kill(tween);
            }
            return found.Count;
        }

        private static void Deactivate(Tween tween)
        {
            tween.active = false;
            tween.isPlaying = false;
            var sequence = tween as Sequence;
            if (sequence != null)
            {
                foreach (var item in sequence.items)
                {
                    if (item.tween != null)
                    {
                        Deactivate(item.tween);
                    }
                }
            }
        }

        private static void Update()
        {
            if (tweens.Count == 0)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || tween.sequenceParent != null)
                {
                    continue;
                }
                if (tween.IsTargetDestroyed())
                {
                    Despawn(tween);
                    continue;
                }
                if (!tween.isPlaying)
                {
                    continue;
                }
                tween.creationLocked = true;
                float step = deltaTime;
                if (!tween.delayComplete)
                {
                    tween.elapsedDelay += step;
                    if (tween.elapsedDelay < tween.delay)
                    {
                        continue;
                    }
                    step = tween.elapsedDelay - tween.delay;
                    tween.elapsedDelay = tween.delay;
                    tween.delayComplete = true;
                }
                if (!tween.Goto(tween.fullPosition + step))
                {
                    Despawn(tween);
                    continue;
                }
                if (tween.active && tween.isComplete)
                {
                    tween.isPlaying = false;
                    if (tween.autoKill)
                    {
                        Despawn(tween);
                    }
                }
            }
        }

        private static void Clear()
        {
            foreach (var tween in tweens)
            {
                Deactivate(tween);
            }
            tweens.Clear();
        }
    }
}
