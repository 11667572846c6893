// Stand-in for ObreMex.SuperInvoke.SuperInvoke (SuperInvoke asset): runs an action once after a delay
// in seconds, on the player loop. Both argument orders the game uses are offered. Pending calls are
// checked on every frame (EngineLoop.Updating) against Time.time, run in the order they fall due
// (ties in the order they were scheduled), and dropped by EngineLoop.Reset().
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObreMex.SuperInvoke
{
    public static class SuperInvoke
    {
        private static readonly List<JobRef> pending = new List<JobRef>();

        static SuperInvoke()
        {
            EngineLoop.Updating += Tick;
            EngineLoop.Resetting += Clear;
        }

        public static JobRef Run(Action method, float delay)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            var job = new JobRef(method, Time.time + Math.Max(delay, 0f));
            pending.Add(job);
            return job;
        }

        public static JobRef Run(float delay, Action method)
        {
            return Run(method, delay);
        }

        private static void Tick()
        {
            if (pending.Count == 0)
            {
                return;
            }

            float now = Time.time;
            var due = new List<JobRef>();
            foreach (var job in pending)
            {
                if (job.DueTime <= now)
                {
                    due.Add(job);
                }
            }

            if (due.Count == 0)
            {
                return;
            }

            foreach (var job in due)
            {
                pending.Remove(job);
            }

            // OrderBy is stable: calls due at the same time keep the order they were scheduled in.
            foreach (var job in due.OrderBy(j => j.DueTime).ToList())
            {
                try
                {
                    job.Action();
                }
                catch (Exception e)
                {
                    // Like Unity, an exception in one delayed call is logged and the others still run.
                    Debug.LogException(e);
                }
            }
        }

        private static void Clear()
        {
            pending.Clear();
        }
    }
}
