/*
 * Editor-created asset holding how many special, bonus and hidden items a scene may have, exposed
 * read-only to the game. Each cap is zero until it is set in the asset, and nothing here checks
 * the values.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/SceneConfig",
        fileName = "Assets/Resources/Scenes/scene_config")]
    public class SceneConfig : ScriptableObject
    {
        [SerializeField, Tooltip("Number of Special Items per scene")]
        private int maxSpecialItemsInScene = default;

        [SerializeField, Tooltip("Number of Bonus Items per scene")]
        private int maxBonusItemsInScene = default;

        [SerializeField, Tooltip("Number of Hidden Items per scene")]
        private int maxHiddenItemsInScene = default;

        public int MaxSpecialItemsInScene => maxSpecialItemsInScene;
        public int MaxBonusItemsInScene => maxBonusItemsInScene;
        public int MaxHiddenItemsInScene => maxHiddenItemsInScene;
    }
}
