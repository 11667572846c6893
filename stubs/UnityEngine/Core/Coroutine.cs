// Stand-in for UnityEngine.Coroutine (Unity engine) and the engine's coroutine scheduler. A coroutine runs
// its first step when started, then resumes on the player loop according to what it yielded:
// null or anything unknown (next frame), WaitForSeconds (Time.time reached, computed at each yield),
// WaitForEndOfFrame / WaitForFixedUpdate (end-of-frame pass), CustomYieldInstruction (WaitWhile,
// tween completion…: while keepWaiting), Coroutine (until it finishes), and a
// nested IEnumerator (run inside this coroutine, first step at once).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;

        // What the coroutine waits on.
        internal WaitKind m_Wait;
        internal int m_YieldFrame;
        internal double m_ResumeTime;
        internal int m_EndOfFrame;
        internal CustomYieldInstruction m_Custom;
        internal Coroutine m_Other;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Custom,
            Coroutine
        }
    }

    /// <summary>Engine-internal coroutine scheduler driven by EngineLoop.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        /// <summary>
        /// If the owner's GameObject is inactive, Advance finishes the coroutine before its first
        /// step, and it is returned already done without any log. Unity instead logs an error and
        /// does not start the coroutine.
        /// </summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            s_Running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            Finish(coroutine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in s_Running.ToArray())
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    Finish(coroutine);
                }
            }
        }

        internal static void Clear()
        {
            foreach (var coroutine in s_Running)
            {
                coroutine.m_Done = true;
            }
            s_Running.Clear();
        }

        /// <summary>Update-phase pass: resumes coroutines whose wait (other than end of frame) is over.</summary>
        internal static void UpdatePass()
        {
            foreach (var coroutine in s_Running.ToArray())
            {
                if (coroutine.m_Done || coroutine.m_Wait == Coroutine.WaitKind.EndOfFrame)
                {
                    continue;
                }
                if (IsReady(coroutine))
                {
                    Advance(coroutine);
                }
            }
        }

        /// <summary>End-of-frame pass: resumes coroutines that yielded WaitForEndOfFrame / WaitForFixedUpdate.</summary>
        internal static void EndOfFramePass()
        {
            int frame = Time.frameCount;
            foreach (var coroutine in s_Running.ToArray())
            {
                if (!coroutine.m_Done && coroutine.m_Wait == Coroutine.WaitKind.EndOfFrame && frame >= coroutine.m_EndOfFrame)
                {
                    Advance(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            int frame = Time.frameCount;
            switch (coroutine.m_Wait)
            {
                case Coroutine.WaitKind.NextFrame:
                    return frame > coroutine.m_YieldFrame;
                case Coroutine.WaitKind.Seconds:
                    return frame > coroutine.m_YieldFrame && Time.s_Time >= coroutine.m_ResumeTime - 1e-6;
                case Coroutine.WaitKind.Custom:
                    return frame > coroutine.m_YieldFrame && !KeepWaiting(coroutine);
                case Coroutine.WaitKind.Coroutine:
                    return coroutine.m_Other == null || coroutine.m_Other.m_Done;
                default:
                    return false;
            }
        }

        private static bool KeepWaiting(Coroutine coroutine)
        {
            try
            {
                return coroutine.m_Custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        /// <summary>Runs the coroutine until its next wait, or to its end.</summary>
        private static void Advance(Coroutine coroutine)
        {
            coroutine.m_Wait = Coroutine.WaitKind.None;
            while (!coroutine.m_Done)
            {
                if (coroutine.m_Owner != null && (!coroutine.m_Owner.IsAlive || !coroutine.m_Owner.gameObject.activeInHierarchy))
                {
                    Finish(coroutine);
                    return;
                }
                var top = coroutine.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.m_Done)
                {
                    // stopped from inside its own step
                    return;
                }
                if (!moved)
                {
                    coroutine.m_Stack.Pop();
                    if (coroutine.m_Stack.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                if (Wait(coroutine, top.Current))
                {
                    return;
                }
            }
        }

        /// <summary>Sets up the wait for a yielded value; false when the coroutine may go on at once.</summary>
        private static bool Wait(Coroutine coroutine, object yielded)
        {
            coroutine.m_YieldFrame = Time.frameCount;
            switch (yielded)
            {
                case null:
                    coroutine.m_Wait = Coroutine.WaitKind.NextFrame;
                    return true;
                case WaitForSeconds seconds:
                    coroutine.m_Wait = Coroutine.WaitKind.Seconds;
                    coroutine.m_ResumeTime = Time.s_Time + seconds.m_Seconds;
                    return true;
                case WaitForEndOfFrame _:
                // Here WaitForFixedUpdate resumes in the end-of-frame pass, the same as
                // WaitForEndOfFrame. In Unity it resumes right after the next physics step, before
                // Update.
                case WaitForFixedUpdate _:
                    coroutine.m_Wait = Coroutine.WaitKind.EndOfFrame;
                    coroutine.m_EndOfFrame = EngineLoop.s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    return true;
                case CustomYieldInstruction custom:
                    coroutine.m_Custom = custom;
                    if (!KeepWaiting(coroutine))
                    {
                        return false;
                    }
                    coroutine.m_Wait = Coroutine.WaitKind.Custom;
                    return true;
                case Coroutine other:
                    if (other.m_Done || ReferenceEquals(other, coroutine))
                    {
                        return false;
                    }
                    coroutine.m_Other = other;
                    coroutine.m_Wait = Coroutine.WaitKind.Coroutine;
                    other.m_Waiters.Add(coroutine);
                    return true;
                case IEnumerator nested:
                    coroutine.m_Stack.Push(nested);
                    return false;
                default:
                    coroutine.m_Wait = Coroutine.WaitKind.NextFrame;
                    return true;
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            if (coroutine.m_Done)
            {
                return;
            }
            coroutine.m_Done = true;
            coroutine.m_Wait = Coroutine.WaitKind.None;
            coroutine.m_Custom = null;
            if (coroutine.m_Other != null)
            {
                coroutine.m_Other.m_Waiters.Remove(coroutine);
                coroutine.m_Other = null;
            }
            s_Running.Remove(coroutine);
            // Coroutines waiting on this one go on now (also when it was stopped, as in Unity).
            var waiters = coroutine.m_Waiters.ToArray();
            coroutine.m_Waiters.Clear();
            foreach (var waiter in waiters)
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.WaitKind.Coroutine && ReferenceEquals(waiter.m_Other, coroutine))
                {
                    waiter.m_Other = null;
                    Advance(waiter);
                }
            }
        }
    }
}
