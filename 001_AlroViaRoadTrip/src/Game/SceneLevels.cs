/*
 * Defines a scene's level list: each SceneLevelInfo pairs a game mode with its tuning (set count,
 * time limit, split and scramble weights, alternate text, which special kinds of item appear) and
 * enabled, collector's-edition and unlimited flags. SceneLevels filters that list by edition and
 * enabled state into one ordered list and converts a mode-relative level number into a position in
 * it. Normal levels are counted from position zero and unlimited ones from just after the last
 * normal one, so the offsets line up only when every available normal level precedes the unlimited
 * ones in the serialized list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [Serializable]
    public class SceneLevelInfo
    {
        [Serializable]
        public class SceneModeInfo
        {
            [SerializeField]
            private int totalSets = default;
            [SerializeField]
            private bool altText = default;
            /// <summary>
            /// Range only limits the inspector slider to 0 to 1; the setter accepts any value.
            /// </summary>
            [SerializeField, Range(0f, 1f)]
            private float splitWeighting = default;
            [SerializeField, Range(0f, 1f)]
            private float scrambleAmount = default;
            [SerializeField]
            private float timeLimit = default;
            [SerializeField]
            private bool specialItem = default;
            [SerializeField]
            private bool hiddenItem = default;
            [SerializeField]
            private bool bonusItem = default;

            public int TotalSets
            {
                get => totalSets;
                set => totalSets = value;
            }

            public bool AltText
            {
                get => altText;
                set => altText = value;
            }

            public float SplitWeighting
            {
                get => splitWeighting;
                set => splitWeighting = value;
            }

            public float ScrambleAmount
            {
                get => scrambleAmount;
                set => scrambleAmount = value;
            }

            public bool SpecialItem
            {
                get => specialItem;
                set => specialItem = value;
            }

            public bool HiddenItem
            {
                get => hiddenItem;
                set => hiddenItem = value;
            }

            public float TimeLimit
            {
                get => timeLimit;
                set => timeLimit = value;
            }

            public bool BonusItem
            {
                get => bonusItem;
                set => bonusItem = value;
            }
        }
        [SerializeField]
        private GameMode gameMode = default;
        [SerializeField]
        private bool isCollectorsEdition = default;
        [SerializeField]
        private bool isUnlimited = default;
        [SerializeField]
        private bool isEnabled = default;
        [SerializeField]
        private SceneModeInfo sceneModeInfo = default;

        public GameMode GameMode
        {
            get => gameMode;
            set => gameMode = value;
        }

        public SceneModeInfo ModeInfo
        {
            get => sceneModeInfo;
            set => sceneModeInfo = value;
        }

        public bool IsUnlimited
        {
            get => isUnlimited;
            set => isUnlimited = value;
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        public bool IsCollectorsEdition
        {
            get => isCollectorsEdition;
            set => isCollectorsEdition = value;
        }

        /// <summary>
        /// A level counts for a mode only if it is enabled, allowed in this edition, and its
        /// unlimited flag matches the requested mode exactly, so normal and unlimited counts never
        /// overlap.
        /// </summary>
        public bool GetIsAvailable(bool isUnlimitedMode, bool isCE)
        {
            return isEnabled && GetIsCollectorsEdition(isCE) && isUnlimited == isUnlimitedMode;
        }

        /// <summary>
        /// In a collector's-edition build every level passes; otherwise only levels not flagged
        /// collector's edition do.
        /// </summary>
        public bool GetIsCollectorsEdition(bool isCE)
        {
            if (isCE)
            {
                return true;
            }

            return !isCollectorsEdition;
        }
    }

    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Scene/Scene Levels",
        fileName = "Assets/Resources/Scenes/_levels")]
    public class SceneLevels : ScriptableObject
    {
        [SerializeField]
        private List<SceneLevelInfo> levelInfos = new List<SceneLevelInfo>();

        [SerializeField]
        private Sprite thumbnail = default;
        [SerializeField]
        private Sprite background = default;
        [SerializeField]
        private Sprite miniGameBackground = default;
        [SerializeField]
        private Sprite stateSprite = default;
        [SerializeField]
        private Sprite stampSprite = default;
        [SerializeField]
        private string stateName = default;

        public List<SceneLevelInfo> Levels => levelInfos;

        public Sprite Thumbnail => thumbnail;

        public Sprite Background => background;

        public Sprite MiniGameBackground => miniGameBackground;

        public Sprite StateSprite => stateSprite;

        public Sprite StampSprite => stampSprite;

        public string StateName => stateName;
        /// <summary>
        /// Offset of the mode's first level in the enabled list: zero for normal mode, the number
        /// of available normal levels for unlimited mode, e.g. 5 normal and 3 unlimited levels give
        /// 5.
        /// </summary>
        private int GetLevelStartingIndex(bool isUnlimitedMode, bool isCollectorsEdition)
        {
            if (isUnlimitedMode)
            {
                return GetCount(false, isCollectorsEdition);
            }

            return 0;
        }

        /// <summary>
        /// Both branches return the available count for the requested mode, one past the last valid
        /// mode-relative index: 3 unlimited levels give 3, whose indices run 0 to 2.
        /// </summary>
        public int GetLastLevelIndex(bool isUnlimitedMode, bool isCollectorsEdition)
        {
            if (isUnlimitedMode)
            {
                return GetCount(true, isCollectorsEdition);
            }

            return GetCount(false, isCollectorsEdition);
        }

        public SceneLevelInfo GetCurrentSceneLevelInfo(int levelIndex, bool isUnlimitedMode, bool isCollectorsEdition)
        {
            var startingIndex = GetLevelStartingIndex(isUnlimitedMode, isCollectorsEdition);
            // levelIndex is relative to the mode's first level, and unlimited levels cycle among
            // themselves; the offset turns it into a position in the enabled list.
            var modeLevelIndex = isUnlimitedMode ? levelIndex % GetCount(true, isCollectorsEdition) : levelIndex;
            // Example with 5 normal and 3 unlimited levels: unlimited levelIndex 7 wraps to 1 and
            // lands at position 6; with no unlimited levels the modulo divides by zero and throws.
            return GetSceneLevelInfo(startingIndex + modeLevelIndex, isCollectorsEdition);
        }

        private SceneLevelInfo GetSceneLevelInfo(int levelIndex, bool isCollectorsEdition)
        {
            var infos = GetEnabled(isCollectorsEdition);
            // Wraps over the whole enabled list, so normal levelIndex 9 with 8 entries returns
            // entry 1; an empty list throws.
            return infos[levelIndex % infos.Count];
        }

        /// <summary>
        /// Returns -1 when the level is disabled, excluded by edition, or not in this asset.
        /// </summary>
        public int IndexOf(SceneLevelInfo sceneLevelInfo, bool isCollectorsEdition)
        {
            return GetEnabled(isCollectorsEdition).IndexOf(sceneLevelInfo);
        }

        /// <summary>
        /// Builds a new list on each call, holding normal and unlimited levels together in
        /// serialized order.
        /// </summary>
        private List<SceneLevelInfo> GetEnabled(bool isCollectorsEdition)
        {
            return levelInfos.Where(info => info.IsEnabled && info.GetIsCollectorsEdition(isCollectorsEdition)).ToList();
        }

        /// <summary>
        /// With zero levels in the mode, any count, 0 included, counts as complete.
        /// </summary>
        public bool GetIsCompleted(int levelCount, bool isUnlimitedMode, bool isCollectorsEdition)
        {
            var total = GetCount(isUnlimitedMode, isCollectorsEdition);
            return levelCount >= total;
        }

        public int GetCount(bool isUnlimitedMode, bool isCollectorsEdition)
        {
            return levelInfos.Count(info => info.GetIsAvailable(isUnlimitedMode, isCollectorsEdition));
        }

        /// <summary>
        /// Ignores the enabled and edition flags.
        /// </summary>
        public List<SceneLevelInfo> GetOfGameMode(GameMode gameMode)
        {
            return levelInfos.Where(info => info.GameMode == gameMode).ToList();
        }

        /// <summary>
        /// Searches the enabled list from position levelIndex onward for the first level whose
        /// GameMode.GetIsWord() is true, returning its position or -1; a start past the list's end
        /// throws.
        /// </summary>
        public int GetWordOnlySceneLevelIndex(int levelIndex, bool isCollectorsEdition)
        {
            return GetEnabled(isCollectorsEdition).FindIndex(levelIndex, info => info.GameMode.GetIsWord());
        }
    }
}
