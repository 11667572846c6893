// Stand-in for UnityEngine.Debug (Unity engine): logging through Debug.unityLogger, which prints one line
// per message on the console. Drawing (DrawRay) is inert: there is no scene view.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly ILogHandler s_DefaultHandler = new ConsoleLogHandler();
        private static readonly Logger s_Logger = new Logger(s_DefaultHandler);

        public static ILogger unityLogger
        {
            get { return s_Logger; }
        }

        public static void Log(object message)
        {
            s_Logger.Log(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            s_Logger.LogFormat(LogType.Log, format, args);
        }

        public static void LogWarning(object message)
        {
            s_Logger.Log(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            s_Logger.Log(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            s_Logger.LogException(exception, null);
        }

        /// <summary>Back to the console handler, enabled, all types (EngineLoop.Reset).</summary>
        internal static void Reset()
        {
            s_Logger.logHandler = s_DefaultHandler;
            s_Logger.logEnabled = true;
            s_Logger.filterLogType = LogType.Log;
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
