// Stand-in for UnityEngine.Time (Unity engine): game time that advances one EngineLoop.DeltaTime per
// frame, and the frame count.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        /// <summary>One frame: called by EngineLoop.Step.</summary>
        internal static void Advance(float frameSeconds)
        {
            s_DeltaTime = frameSeconds;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
        }
    }
}
