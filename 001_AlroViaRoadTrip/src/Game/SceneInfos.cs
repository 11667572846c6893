/*
 * Catalog asset of scenes, each with a display name, text id, thumbnail, an enabled flag and a
 * collector's-edition flag. Queries filter by edition: a collector's-edition build sees every
 * scene, while a standard build sees only scenes not marked collector's edition. Count and
 * GetAvailableSceneInfos also require IsEnabled, whereas GetScenesInEdition ignores it. IsEnabled
 * is the only writable property, set for one scene or across the whole list by SetEnableAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [Serializable]
    public class SceneInfo
    {
        [SerializeField] private string name;

        [SerializeField] private string textId;

        [SerializeField] private Sprite thumbSprite;

        [SerializeField] private bool isEnabled;

        [SerializeField] private bool isCollectorsEdition;

        public string Name => name;
        public string TextId => textId;
        public Sprite ThumbSprite => thumbSprite;

        public bool IsEnabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        public bool IsCollectorsEdition => isCollectorsEdition;
    }

    [CreateAssetMenu(fileName = "Assets/Resources/Scenes/scene_infos",
        menuName = "AlroVia.RoadTrip/SceneInfos",
        order = 0)]
    public class SceneInfos : ScriptableObject
    {
        [SerializeField] private List<SceneInfo> sceneInfos = new List<SceneInfo>();

        public List<SceneInfo> Scenes => sceneInfos;

        public IEnumerable<string> GetScenesInEdition(bool isCollectorsEdition)
        {
            return sceneInfos.Where(info => GetHasCollectorsEdition(info, isCollectorsEdition))
                .Select(info => info.Name);
        }

        public SceneInfo GetMapInfo(string sceneName)
        {
            // Returns null when no name matches and throws when two scenes share the name.
            return sceneInfos.SingleOrDefault(info => info.Name.Equals(sceneName));
        }

        public int Count(bool isCollectorsEdition)
        {
            // Uses the same filter as GetAvailableSceneInfos, so it equals that list's Count.
            return sceneInfos.Count(info => info.IsEnabled && GetHasCollectorsEdition(info, isCollectorsEdition));
        }

        public List<SceneInfo> GetAvailableSceneInfos(bool isCollectorsEdition)
        {
            return sceneInfos.Where(info => info.IsEnabled && GetHasCollectorsEdition(info, isCollectorsEdition))
                .ToList();
        }

        private bool GetHasCollectorsEdition(SceneInfo sceneInfo, bool isCollectorsEdition)
        {
            if (isCollectorsEdition)
            {
                return true;
            }

            return !sceneInfo.IsCollectorsEdition;
        }

        public void SetEnableAll(bool allEnabled)
        {
            foreach (var info in sceneInfos)
            {
                info.IsEnabled = allEnabled;
            }
        }
    }
}
