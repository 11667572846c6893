// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): memory figures from the .NET garbage collector.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong()
        {
            return GC.GetTotalMemory(false);
        }
    }
}
