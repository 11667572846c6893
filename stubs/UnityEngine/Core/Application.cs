// Stand-in for UnityEngine.Application (Unity engine): the paths (dataPath = the "Assets" folder beside the
// program, or UNITY_DATA_PATH; persistentDataPath = EngineLoop.PersistentDataPath, from
// UNITY_PERSISTENT_DATA_PATH or ~/.local/share/AlroVia/RoadTrip; streamingAssetsPath = dataPath/StreamingAssets),
// the desktop player's flags, and Quit(), which sets EngineLoop.QuitRequested.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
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

        /// <summary>No Unity here: the version of the .NET runtime standing in for the engine.</summary>
        public static string unityVersion
        {
            get { return "stand-in (.NET " + Environment.Version + ")"; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>The player loop is what runs here, so the game is always playing.</summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static void Quit()
        {
            Quit(0);
        }

        /// <summary>Asks the player loop to stop.</summary>
        public static void Quit(int exitCode)
        {
            if (EngineLoop.QuitRequested)
            {
                return;
            }
            EngineLoop.RequestQuit();
        }
    }
}
