// Stand-in for UnityEngine.Time (Unity engine): game time that advances one EngineLoop.DeltaTime per
// frame (scaled by timeScale), the frame count, and real time since start.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_TimeSinceLevelLoadStart;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_SmoothDeltaTime;
        internal static int s_FrameCount;
        private static float s_TimeScale = 1f;
        private static readonly Stopwatch s_RealTime = Stopwatch.StartNew();

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static double timeAsDouble
        {
            get { return s_Time; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float smoothDeltaTime
        {
            get { return s_SmoothDeltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime
        {
            get { return (float)s_Time; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - s_TimeSinceLevelLoadStart); }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_RealTime.Elapsed.TotalSeconds; }
        }

        public static double realtimeSinceStartupAsDouble
        {
            get { return s_RealTime.Elapsed.TotalSeconds; }
        }

        /// <summary>One frame: called by EngineLoop.Step.</summary>
        internal static void Advance(float frameSeconds)
        {
            s_UnscaledDeltaTime = frameSeconds;
            s_DeltaTime = frameSeconds * s_TimeScale;
            s_SmoothDeltaTime = s_FrameCount == 0 ? s_DeltaTime : s_SmoothDeltaTime + (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
            s_Time += s_DeltaTime;
            s_UnscaledTime += frameSeconds;
            s_FrameCount++;
        }

        internal static void MarkLevelLoad()
        {
            s_TimeSinceLevelLoadStart = s_Time;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_TimeSinceLevelLoadStart = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_SmoothDeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
        }
    }
}
