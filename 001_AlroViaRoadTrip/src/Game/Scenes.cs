/*
 * Inspector-configured component exposing, as read-only properties, the prefabs used for plain,
 * special, hidden and bonus items, together with a size vector. ScenePrefabInfo pairs a scene name
 * with a prefab for the serialized list of scene entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [Serializable]
    public class ScenePrefabInfo
    {
        [SerializeField]
        private string name = default;
        [SerializeField]
        private GameObject prefab = default;
    }

    public class Scenes : MonoBehaviour
    {
        /// <summary>
        /// Each prefab field stays null until assigned in the inspector.
        /// </summary>
        [SerializeField]
        private Item itemPrefab = default;
        [SerializeField]
        private SpecialItem specialItemPrefab = default;
        [SerializeField]
        private HiddenItem hiddenItemPrefab = default;
        [SerializeField]
        private BonusItem bonusItemPrefab = default;

        [SerializeField]
        private List<ScenePrefabInfo> sceneInfos = new List<ScenePrefabInfo>();

        [SerializeField]
        private Vector2 size = default;

        public Vector2 Size => size;

        public Item ItemPrefab => itemPrefab;
        public SpecialItem SpecialItemPrefab => specialItemPrefab;
        public HiddenItem HiddenItemPrefab => hiddenItemPrefab;
        public BonusItem BonusItemPrefab => bonusItemPrefab;
    }
}
