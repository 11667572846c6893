// Stand-ins for Unity's yield instructions (Unity engine): YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction and WaitWhile. They carry no state of their own: the coroutine scheduler (Coroutines) works out
// each wait when it is yielded, so one instance can be yielded again and again (GameKit caches them).
// Deviation: CustomYieldInstruction derives from YieldInstruction here (Unity's doesn't) so that
// DOTween's WaitForCompletion() can return one as a YieldInstruction.
using System;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given number of seconds of scaled game time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>No physics step here: resumes at the end of the frame like WaitForEndOfFrame.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A yield instruction that keeps the coroutine waiting while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : YieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }
}
