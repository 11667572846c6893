/*
 * Loads one scene's translations for one language from a JSON object of string pairs in
 * StreamingAssets, named "<language>.<scene>.json", and answers key lookups. The file is read
 * synchronously in the constructor, so a missing or malformed file throws there.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    public class SceneLocale
    {
        private static readonly ILogger log = Debug.unityLogger;
        private readonly Dictionary<string, string> localeDict;

        public SceneLocale(string languageId, string sceneName)
        {
            log.Log(LogType.Log, "loading locale " + languageId + "." + sceneName + ".json");
            var path = Path.Combine(Application.streamingAssetsPath, languageId + "." + sceneName + ".json");
            localeDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        }

        public bool ContainsKey(string key)
        {
            return localeDict.ContainsKey(key);
        }

        public string GetText(string key)
        {
            // Returns null for unknown keys instead of throwing.
            localeDict.TryGetValue(key, out var translation);
            return translation;
        }
    }
}
