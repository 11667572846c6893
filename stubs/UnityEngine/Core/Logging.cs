// Stand-ins for Unity's logging types (Unity engine): LogType, ILogHandler, ILogger and Logger. The default
// handler behind Debug.unityLogger prints each message as one line on the console ("[Log] …",
// "[Warning] …", "[Error] …", "[Exception] …", "[Assert] …").
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);

        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        void Log(LogType logType, object message);

        void Log(object message);

        void LogFormat(LogType logType, string format, params object[] args);

        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }

        public bool logEnabled { get; set; }

        public LogType filterLogType { get; set; }

        /// <summary>Like Unity: exceptions always pass; other types up to filterLogType (none when it is Exception).</summary>
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (logEnabled)
            {
                if (logType == LogType.Exception)
                {
                    return true;
                }
                if (filterLogType != LogType.Exception)
                {
                    return logType <= filterLogType;
                }
            }
            return false;
        }

        private static string GetString(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            var formattable = message as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return message.ToString();
        }

        public void Log(LogType logType, object message)
        {
            if (IsLogTypeAllowed(logType))
            {
                logHandler.LogFormat(logType, null, "{0}", GetString(message));
            }
        }

        public void Log(object message)
        {
            Log(LogType.Log, message);
        }

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType))
            {
                logHandler.LogFormat(logType, null, format, args);
            }
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType))
            {
                logHandler.LogFormat(logType, context, format, args);
            }
        }

        public void LogException(Exception exception)
        {
            if (logEnabled)
            {
                logHandler.LogException(exception, null);
            }
        }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled)
            {
                logHandler.LogException(exception, context);
            }
        }
    }

    /// <summary>Engine-internal default log handler: one console line per message.</summary>
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        private readonly object m_Lock = new object();

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string message;
            try
            {
                // With no arguments the format is printed as it stands, so escaped braces such as
                // {{ stay doubled. Unity's handler always runs the text through string.Format.
                message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (FormatException)
            {
                // A malformed format is printed unformatted here, whereas the string.Format call
                // in Unity's handler throws FormatException.
                message = format;
            }
            Write(logType, message ?? "Null");
        }

        public void LogException(Exception exception, Object context)
        {
            if (exception == null)
            {
                Write(LogType.Exception, "Null");
                return;
            }
            string message = exception.GetType().FullName + ": " + exception.Message;
            Write(LogType.Exception, message);
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_LOG_STACKTRACE")))
            {
                lock (m_Lock)
                {
                    Console.Out.WriteLine(exception.ToString());
                }
            }
        }

        private void Write(LogType logType, string message)
        {
            lock (m_Lock)
            {
                Console.Out.WriteLine("[" + Label(logType) + "] " + message);
            }
        }

        private static string Label(LogType logType)
        {
            switch (logType)
            {
                case LogType.Error:
                    return "Error";
                case LogType.Assert:
                    return "Assert";
                case LogType.Warning:
                    return "Warning";
                case LogType.Exception:
                    return "Exception";
                default:
                    return "Log";
            }
        }
    }
}
