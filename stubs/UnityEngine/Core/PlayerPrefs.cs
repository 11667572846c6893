// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int and string preferences (and float ones already
// in the file, which are kept) in the JSON
// file "PlayerPrefs.json" in Application.persistentDataPath. The file is read lazily (again whenever the
// persistent data path changes, as between tests) and written on every change and on Save(), so values
// survive a restart of the program.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity itself keeps prefs in a platform store, such as the registry on Windows or a plist
        /// on macOS, not in a JSON file under the persistent data path.
        /// </summary>
        internal const string FileName = "PlayerPrefs.json";

        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(EngineLoop.PersistentDataPath, FileName); }
        }

        /// <summary>The values of the current persistent data path (read from its file the first time).</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                var path = FilePath;
                if (s_Values == null || s_LoadedFrom != path)
                {
                    s_Values = Read(path);
                    s_LoadedFrom = path;
                }
                return s_Values;
            }
        }

        private static Dictionary<string, object> Read(string path)
        {
            var values = new Dictionary<string, object>();
            try
            {
                if (!File.Exists(path))
                {
                    return values;
                }
                var root = JObject.Parse(File.ReadAllText(path));
                foreach (var property in root.Properties())
                {
                    switch (property.Value.Type)
                    {
                        case JTokenType.Integer:
                            values[property.Name] = (int)(long)property.Value;
                            break;
                        case JTokenType.Float:
                            values[property.Name] = (float)(double)property.Value;
                            break;
                        case JTokenType.String:
                            values[property.Name] = (string)property.Value;
                            break;
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return values;
        }

        private static void Write()
        {
            var path = FilePath;
            var root = new JObject();
            foreach (var pair in Values)
            {
                switch (pair.Value)
                {
                    case int i:
                        root[pair.Key] = i;
                        break;
                    case float f:
                        // keep a float a float in the file, even when whole
                        root[pair.Key] = new JValue((double)f);
                        break;
                    case string s:
                        root[pair.Key] = s;
                        break;
                }
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var temp = path + ".tmp";
                File.WriteAllText(temp, root.ToString(Formatting.Indented));
                File.Move(temp, path, true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.LogWarning("PlayerPrefs: could not write " + path + ": " + e.Message);
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (s_Lock)
            {
                Values[key] = value;
                // Unity keeps a set value in memory and writes it out on Save or when the
                // application quits. Here every SetInt and SetString goes to disk at once.
                Write();
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                return key != null && Values.TryGetValue(key, out var value) && value is int i ? i : defaultValue;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                return key != null && Values.TryGetValue(key, out var value) && value is string s ? s : defaultValue;
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Write();
            }
        }

        /// <summary>Forgets the cached values; they are read again from the current path.</summary>
        internal static void Reset()
        {
            lock (s_Lock)
            {
                s_Values = null;
                s_LoadedFrom = null;
            }
        }
    }
}
