// Stand-in for UnityEngine.Application (Unity engine): the paths (dataPath = the "Assets" folder beside the
// program, or UNITY_DATA_PATH; persistentDataPath = EngineLoop.PersistentDataPath, from
// UNITY_PERSISTENT_DATA_PATH or ~/.local/share/AlroVia/RoadTrip; streamingAssetsPath = dataPath/StreamingAssets),
// the desktop player's flags, the log event, and Quit(), which sends OnApplicationQuit and sets
// EngineLoop.QuitRequested.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every message logged through Debug / Debug.unityLogger.</summary>
        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>Raised by Quit() after OnApplicationQuit.</summary>
        public static event Action quitting;

        public static event Action<bool> focusChanged;

        public static string dataPath
        {
            get
            {
                var fromEnvironment = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (!string.IsNullOrEmpty(fromEnvironment))
                {
                    return Path.GetFullPath(fromEnvironment);
                }
                return Path.Combine(AppContext.BaseDirectory, "Assets");
            }
        }

        public static string persistentDataPath
        {
            get
            {
                var path = EngineLoop.PersistentDataPath;
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    // Unity returns the path even when it can't be created.
                }
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(Path.GetTempPath(), companyName, productName); }
        }

        internal static string DefaultPersistentDataPath()
        {
            var fromEnvironment = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (!string.IsNullOrEmpty(fromEnvironment))
            {
                return Path.GetFullPath(fromEnvironment);
            }
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            return Path.Combine(home, ".local", "share", companyName, productName);
        }

        public static string companyName
        {
            get { return "AlroVia"; }
        }

        public static string productName
        {
            get { return "RoadTrip"; }
        }

        public static string identifier
        {
            get { return "com." + companyName + "." + productName; }
        }

        /// <summary>The version of the program being run (its entry assembly).</summary>
        public static string version
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                var informational = assembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                if (!string.IsNullOrEmpty(informational))
                {
                    int plus = informational.IndexOf('+');
                    return plus >= 0 ? informational.Substring(0, plus) : informational;
                }
                return assembly?.GetName().Version?.ToString() ?? "0.0";
            }
        }

        /// <summary>No Unity here: the version of the .NET runtime standing in for the engine.</summary>
        public static string unityVersion
        {
            get { return "stand-in (.NET " + Environment.Version + ")"; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static bool isConsolePlatform
        {
            get { return false; }
        }

        public static bool isBatchMode
        {
            get { return false; }
        }

        public static bool isFocused { get; internal set; } = true;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static string absoluteURL
        {
            get { return string.Empty; }
        }

        /// <summary>Nothing opens here; the request is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            Quit(0);
        }

        /// <summary>Sends OnApplicationQuit to the live behaviours and asks the player loop to stop.</summary>
        public static void Quit(int exitCode)
        {
            if (EngineLoop.QuitRequested)
            {
                return;
            }
            EngineLoop.RequestQuit();
            EngineLoop.SendToAll("OnApplicationQuit", null);
            var handler = quitting;
            if (handler != null)
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void RaiseFocusChanged(bool focus)
        {
            focusChanged?.Invoke(focus);
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            quitting = null;
            focusChanged = null;
            isFocused = true;
            targetFrameRate = -1;
            runInBackground = false;
        }
    }
}
