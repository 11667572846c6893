// Stand-in for ObreMex.SuperInvoke.JobRef (SuperInvoke asset): the handle SuperInvoke.Run returns for
// one delayed call. The game never uses the handle; it only holds the scheduled call.
using System;

namespace ObreMex.SuperInvoke
{
    public class JobRef
    {
        internal JobRef(Action action, float dueTime)
        {
            Action = action;
            DueTime = dueTime;
        }

        internal Action Action { get; }

        // Time.time at or after which the action runs.
        internal float DueTime { get; }
    }
}
