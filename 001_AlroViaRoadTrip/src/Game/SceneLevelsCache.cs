/*
 * Maps scene names to their SceneLevels assets so level counts and completion can be looked up by
 * name. Setup must run before any lookup: it rebuilds the dictionary from the serialized list,
 * keying each asset by its name with every "_levels" removed, so "forest_levels" becomes "forest".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [CreateAssetMenu(fileName = "Assets/Resources/Scenes/scene_levels_cache",
        menuName = "AlroVia.RoadTrip/SceneLevelsCache")]
    public class SceneLevelsCache : ScriptableObject
    {
        private static readonly ILogger log = Debug.unityLogger;

        [SerializeField]
        private List<SceneLevels> sceneLevels = new List<SceneLevels>();

        private readonly Dictionary<string, SceneLevels> cache = new Dictionary<string, SceneLevels>();

        public void Setup()
        {
            cache.Clear();

            foreach (var levels in sceneLevels)
            {
                // Null entries in the serialized list are skipped; a later asset with the same
                // derived name replaces an earlier one.
                if (levels != null)
                {
                    var sceneName = levels.name.Replace("_levels", "");
                    cache[sceneName] = levels;

                    log.Log(LogType.Log, "loaded " + sceneName);
                }
            }
        }

        public SceneLevels GetSceneLevels(string sceneName)
        {
            // Returns null for unknown names, which GetIsSceneLevelsComplete treats as not
            // complete.
            return cache.ContainsKey(sceneName) ? cache[sceneName] : null;
        }

        public bool GetIsSceneLevelsComplete(string sceneName, bool isUnlimitedMode, int levelCount,
            bool isCollectorsEdition)
        {
            var sl = GetSceneLevels(sceneName);
            return sl != null && sl.GetIsCompleted(levelCount, isUnlimitedMode, isCollectorsEdition);
        }

        public int GetTotalSceneLevels(bool isUnlimitedMode, bool isCollectorsEdition)
        {
            // Sums only cached assets, so it is zero before Setup.
            return cache.Sum(kvp => kvp.Value.GetCount(isUnlimitedMode, isCollectorsEdition));
        }
    }
}
