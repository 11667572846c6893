/*
 * Stores one player profile's progress and reads and writes it as an indented JSON file, named by
 * fileName, inside a profile folder. Per-scene state lives in PlayerSceneData entries of Scenes.
 * Each entry holds a list of PlayerLevelProgress by level index and a dictionary of
 * PlayerItemCount by item type, and the outer class wraps them with accessors keyed by scene name.
 * Most of those accessors, getters included, add an empty scene entry when the name is unknown, so
 * merely reading a scene makes it part of the next save. OnGameModeComplete is the main write
 * path: it records a level result, advances the scene's level index and saves at once. Load fills
 * an existing instance in place from the file, while the Clear methods reset chosen parts in
 * memory only and leave saving to the caller.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using System.IO;
using AlroVia.GameKit.Collections;


namespace AlroVia.RoadTrip.Player
{
    [Serializable]
    public class PlayerProgress
    {

        const string fileName = "player_progress.json";
        /// <summary>
        /// Item-type keys for PlayerSceneData.ItemCounts; each names one PlayerItemCount per scene,
        /// and GetHiddenItemsWithId searches the keys stored under HiddenItems.
        /// </summary>
        public const string SpecialItems = "specialItems";
        public const string BonusItems = "bonusItems";
        public const string HiddenItems = "hiddenItems";

        /// <summary>
        /// Creates every collection up front so the lookups and Add calls below work on a fresh
        /// profile before any Load; CurrentSceneName is left null until Clear, ClearMainGame or a
        /// loaded file sets it.
        /// </summary>
        public PlayerProgress()
        {
            Scenes = new Dictionary<string, PlayerSceneData>();
            OpenedDialogs = new Dictionary<string, int>();
            OpenedHelp = new Dictionary<string, int>();
            FirstTimeFound = new Dictionary<string, bool>();
            GameModeLevel = new Dictionary<string, int>();
            Achievements = new Dictionary<string, bool>();
            BonusMiniGamesPlayed = new HashSet<string>();
        }

        [JsonProperty("scenes")]
        public Dictionary<string, PlayerSceneData> Scenes { get; set; }

        /// <summary>
        /// With the serializer's DefaultValueHandling.Ignore, an empty name matches this default
        /// and is left out of the saved file.
        /// </summary>
        [JsonProperty("currentSceneName"), DefaultValue("")]
        public string CurrentSceneName { get; set; }

        [JsonProperty("totalScore")]
        public int TotalScore { get; set;  }

        [JsonProperty("totalBonusScore")]
        public int TotalBonusScore { get; set; }

        [JsonProperty("totalTime")]
        public float TotalTime { get; set; }

        [JsonProperty("bonusMapGroup")]
        public int BonusMapGroup { get; set; }

        [JsonProperty("mapGroup")]
        public int MapGroup { get; set; }

        [JsonProperty("isBonusMiniGamesUnlocked")]
        public bool IsBonusMiniGamesUnlocked { get; set; }

        [JsonProperty("isUnlimitedModeUnlocked")]
        public bool IsUnlimitedModeUnlocked { get; set; }

        [JsonProperty("isFinaleUnlocked")]
        public bool IsFinaleUnlocked { get; set; }

        [JsonProperty("isDebugItemsEnabled")]
        public bool IsDebugItemsEnabled { get; set; }

        [JsonProperty("isDebugWordOnlySceneLevels")]
        public bool IsDebugWordOnlySceneLevels { get; set; }

        /// <summary>
        /// A set, so marking the same path twice keeps one entry and clearing an unmarked path does
        /// nothing.
        /// </summary>
        [JsonProperty("bonusMiniGamesPlayed")]
        public HashSet<string> BonusMiniGamesPlayed { get; set; }

        /// <summary>
        /// Per game mode, the number handed to the next level first completed in that mode; see
        /// OnGameModeComplete.
        /// </summary>
        [JsonProperty("gameModeLevel")]
        public Dictionary<string, int> GameModeLevel { get; set; }

        [JsonProperty("openedDialogs")]
        public Dictionary<string, int> OpenedDialogs { get; set; }

        [JsonProperty("openedHelp")]
        public Dictionary<string, int> OpenedHelp { get; set; }

        [JsonProperty("firstTimeFound")]
        public Dictionary<string, bool> FirstTimeFound { get; set; }

        /// <summary>
        /// A key's presence means the achievement is unlocked; its value records whether the reward
        /// was given.
        /// </summary>
        [JsonProperty("achievements")]
        public Dictionary<string, bool> Achievements { get; set; }

        public bool GetHasBonusMiniGameBeenPlayed(string path)
        {
            return BonusMiniGamesPlayed.Contains(path);
        }

        public void SetHasBonusMiniGameBeenPlayed(string path)
        {
            BonusMiniGamesPlayed.Add(path);
        }

        public void ClearHasBonusMiniGameBeenPlayed(string path)
        {
            BonusMiniGamesPlayed.Remove(path);
        }

        /// <summary>
        /// Returns true only when the id has an entry, with isRewarded set to the stored flag; for
        /// an unknown id both results are false and nothing is added.
        /// </summary>
        public bool GetIsAchievementUnlocked(string achievementId, out bool isRewarded)
        {
            isRewarded = false;
            if (!Achievements.ContainsKey(achievementId))
            {
                return false;
            }

            isRewarded = Achievements[achievementId];
            return true;
        }

        public void SetIsAchievementUnlocked(string achievementId, bool isRewarded)
        {
            Achievements[achievementId] = isRewarded;
        }

        /// <summary>
        /// A level with no recorded progress, whether past the end of the list or a padded null
        /// gap, yields 0 hints.
        /// </summary>
        public int GetHintCountForLevel(string sceneName, int levelIndex)
        {
            return GetPlayerLevelProgress(sceneName, levelIndex)?.HintCount ?? 0;
        }

        /// <summary>
        /// Sums the per-scene level indexes, which OnGameModeComplete raises by one per completion,
        /// so two scenes at indexes 3 and 2 give 5 for the chosen mode.
        /// </summary>
        public int GetTotalLevelsCount(bool isUnlimitedMode)
        {
            if (!isUnlimitedMode)
            {
                return Scenes.Sum(pair => pair.Value.LevelIndex);
            }
            else
            {
                return Scenes.Sum(pair => pair.Value.UnlimitedModeLevelIndex);
            }
        }

        /// <summary>
        /// A recorded level returns the mode number stored when it was first completed; otherwise
        /// it returns the mode's current counter, the number that level would receive if completed
        /// now.
        /// </summary>
        public int GetLevelForGameMode(string sceneName, string gameMode, int levelIndex)
        {
            var levelProgress = GetPlayerLevelProgress(sceneName, levelIndex);
            return (levelProgress != null) ? levelProgress.GameModeLevel : GetLevelForGameMode(gameMode);
        }

        /// <summary>
        /// Outside unlimited mode a replay keeps the best result (lowest time, highest score) but
        /// overwrites the skip flag and hint count. A first completion takes the mode's counter and
        /// bumps it, so with the counter for a mode at 3 the level stores 3 and the counter becomes
        /// 4. In both modes the scene's level index rises by one on every call, replays included;
        /// unlimited mode records no level progress, only the index. The file is then written
        /// immediately.
        /// </summary>
        public void OnGameModeComplete(string sceneName, string gameMode, int levelIndex, 
            string profilePath, float time, int score, int hintCount, bool isUnlimitedMode, 
            bool isCollectorsEdition, bool isSkipped = false)
        {
            if (!isUnlimitedMode)
            {
                var levelProgress = GetPlayerLevelProgress(sceneName, levelIndex);
                if (levelProgress != null)
                {
                    // Replaying an existing entry keeps the better value, e.g. a stored time of
                    // 40.5 and a new time of 52 stay at 40.5.
                    levelProgress.Time = Mathf.Min(levelProgress.Time, time);
                    levelProgress.Score = Mathf.Max(levelProgress.Score, score);
                    levelProgress.IsSkipped = isSkipped;
                    levelProgress.HintCount = hintCount;
                    // The progress object was fetched by reference, so this writes the same object
                    // back to its own index.
                    SetPlayerLevelProgress(sceneName, levelIndex, levelProgress);
                }
                else
                {
                    var newGameModeLevel = GetLevelForGameMode(gameMode);
                    SetLevelForGameMode(gameMode, newGameModeLevel + 1);
                    // GetPlayerLevelProgress above has already created this scene's LevelProgress
                    // list, which the padding setter needs.
                    SetPlayerLevelProgress(sceneName, levelIndex, gameMode, time, score, hintCount, newGameModeLevel, isCollectorsEdition, isSkipped);
                }
            }

            // The index is read and written for the same mode flag, so main and unlimited counts
            // advance independently.
            SetLevelIndex(sceneName, GetLevelIndex(sceneName, isUnlimitedMode) + 1, isUnlimitedMode);
            Save(profilePath);
        }


        /// <summary>
        /// Adds an empty scene entry when the name is new; the result is null for any level without
        /// progress, and a negative level throws from the list indexer.
        /// </summary>
        public PlayerLevelProgress GetPlayerLevelProgress(string sceneName, int level)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].GetPlayerLevelProgress(level);
        }

        /// <summary>
        /// Only OnGameModeComplete calls this, and only after GetPlayerLevelProgress for the same
        /// scene, so the scene's list already exists when the padding setter runs.
        /// </summary>
        private void SetPlayerLevelProgress(string sceneName, int level, PlayerLevelProgress levelProgress)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            Scenes[sceneName].SetPlayerLevelProgress(level, levelProgress);
        }

        private void SetPlayerLevelProgress(string sceneName, int level, string gameMode, float time, 
            int score, int hintCount, int gameModeLevel, bool isCollectorsEdition, bool isSkipped)
        {
            SetPlayerLevelProgress(sceneName, level, new PlayerLevelProgress
            {
                Time = time,
                Score = score,
                HintCount = hintCount,
                GameMode = gameMode,
                GameModeLevel = gameModeLevel,
                IsCollectorsEdition = isCollectorsEdition,
                IsSkipped = isSkipped
            });
        }

        /// <summary>
        /// One level's best recorded result, stored by position in PlayerSceneData.LevelProgress.
        /// </summary>
        public class PlayerLevelProgress
        {
            [JsonProperty("time")]
            public float Time { get; set; }

            [JsonProperty("score")]
            public int Score { get; set; }

            /// <summary>
            /// The number taken from the mode's counter when the level was first completed; later
            /// replays do not change it.
            /// </summary>
            [JsonProperty("gameModeLevel")]
            public int GameModeLevel { get; set; }

            [JsonProperty("gameMode")]
            public string GameMode { get; set; }

            [JsonProperty("isCollectorsEdition")]
            public bool IsCollectorsEdition { get; set; }

            [JsonProperty("isSkipped")]
            public bool IsSkipped { get; set; }

            [JsonProperty("hintCount")]
            public int HintCount { get; set; }
        }

        public PlayerItemCount GetPlayerItemCountForSpecialItems(string sceneName)
        {
            return GetPlayerItemCount(sceneName, SpecialItems);
        }

        public PlayerItemCount GetPlayerItemCountForBonusItems(string sceneName)
        {
            return GetPlayerItemCount(sceneName, BonusItems);
        }

        public PlayerItemCount GetPlayerItemCountForHiddenItems(string sceneName)
        {
            return GetPlayerItemCount(sceneName, HiddenItems);
        }

        /// <summary>
        /// Unlike the other accessors, this indexes Scenes directly, so an unknown scene name
        /// throws KeyNotFoundException instead of creating an entry.
        /// </summary>
        public void ClearPlayerItemCount(string sceneName, string itemType)
        {
            var itemCount = Scenes[sceneName].GetPlayerItemCount(itemType);
            if (itemCount != null)
            {
                itemCount.Clear();
            }
        }

        /// <summary>
        /// Returns the stored instance, creating the scene and the typed count on first use, so
        /// changes made through it are kept and saved.
        /// </summary>
        public PlayerItemCount GetPlayerItemCount(string sceneName, string itemType)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].GetPlayerItemCount(itemType);
        }

        /// <summary>
        /// Replaces the scene's count stored under the object's own ItemType.
        /// </summary>
        public void SetPlayerItemCount(string sceneName, PlayerItemCount playerItemCount)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            Scenes[sceneName].SetPlayerItemCount(playerItemCount);
        }

        /// <summary>
        /// Reading an unknown scene adds it with index 0; the flag picks the main or the unlimited
        /// counter.
        /// </summary>
        public int GetLevelIndex(string sceneName, bool isUnlimitedMode)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            if (!isUnlimitedMode)
            {
                return Scenes[sceneName].LevelIndex;
            }

            return Scenes[sceneName].UnlimitedModeLevelIndex;
        }

        public void SetLevelIndex(string sceneName, int index, bool isUnlimitedMode)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            if (isUnlimitedMode)
            {
                Scenes[sceneName].UnlimitedModeLevelIndex = index;
            }
            else
                Scenes[sceneName].LevelIndex = index;
        }

        /// <summary>
        /// The two completion flags are independent, so finishing one mode says nothing about the
        /// other.
        /// </summary>
        public bool GetIsSceneLevelsCompleted(string sceneName, bool isUnlimitedMode)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            if (!isUnlimitedMode)
            {

                return Scenes[sceneName].IsComplete;
            }

            return Scenes[sceneName].IsUnlimitedModeComplete;
        }

        /// <summary>
        /// Only ever sets a flag to true; ClearMainGame, ClearUnlimitedMode or Clear reset it.
        /// </summary>
        public void SetSceneLevelsCompleted(string sceneName, bool isUnlimitedMode)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            if (isUnlimitedMode)
            {
                Scenes[sceneName].IsUnlimitedModeComplete = true;
            }
            else
            {
                Scenes[sceneName].IsComplete = true;
            }
        }

        public int GetPasses(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].Passes;
        }

        public void SetPasses(string sceneName, int passes)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            Scenes[sceneName].Passes = passes;
        }

        public bool GetIsSpecialItemFound(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].IsSpecialItemFound;
        }

        public void SetIsSpecialItemFound(string sceneName, bool isFound)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            Scenes[sceneName].IsSpecialItemFound = isFound;
        }

        public bool GetIsBonusItemFound(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].IsBonusItemFound;
        }

        public void SetIsBonusItemFound(string sceneName, bool isFound)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            Scenes[sceneName].IsBonusItemFound = isFound;
        }

        /// <summary>
        /// The first query for a dialog stores 0, so the name appears in the saved file even if it
        /// was never opened.
        /// </summary>
        public int GetDialogOpenedCount(string dialogName)
        {
            if (!OpenedDialogs.ContainsKey(dialogName))
            {
                OpenedDialogs.Add(dialogName, 0);
            }

            return OpenedDialogs[dialogName];
        }

        public void SetDialogOpenedCount(string dialogName, int count)
        {
            OpenedDialogs[dialogName] = count;

        }

        public int GetHelpOpenedCount(string helpId)
        {
            if (!OpenedHelp.ContainsKey(helpId))
            {
                OpenedHelp.Add(helpId, 0);
            }

            return OpenedHelp[helpId];
        }

        public void SetHelpOpenedCount(string helpId, int count)
        {
            OpenedHelp[helpId] = count;

        }

        /// <summary>
        /// An unseen id is stored as false on first query; SetIsFirstTimeFound can only set true,
        /// and only Clear removes entries.
        /// </summary>
        public bool GetIsFirstTimeFound(string id)
        {
            if (!FirstTimeFound.ContainsKey(id))
            {
                FirstTimeFound.Add(id, false);
            }

            return FirstTimeFound[id];
        }

        public void SetIsFirstTimeFound(string id)
        {
            FirstTimeFound[id] = true;
        }

        /// <summary>
        /// Acts as the per-mode counter: an unknown mode starts at 0 and is stored immediately.
        /// </summary>
        public int GetLevelForGameMode(string id)
        {
            if (!GameModeLevel.ContainsKey(id))
            {
                GameModeLevel.Add(id, 0);
            }

            return GameModeLevel[id];
        }

        public void SetLevelForGameMode(string id, int level)
        {
            GameModeLevel[id] = level;
        }

        public void SetShowSpecialItemHint(string sceneName, bool showSpecialItemHint)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            Scenes[sceneName].ShowSpecialItemHint = showSpecialItemHint;
        }
         
        public bool GetShowSpecialItemHint(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].ShowSpecialItemHint;
        }

        /// <summary>
        /// A missing file leaves the instance unchanged; fields saved at their default are absent
        /// from the file, so loading into a constructed or Cleared instance is what gives the exact
        /// saved state.
        /// </summary>
        public void Load(string profilePath)
        {
            var file = GetFileName(profilePath);
            if (File.Exists(file))
            {
                LoadFromJson(file);
            }
        }

        /// <summary>
        /// Writes the whole current state, replacing any existing file in that folder.
        /// </summary>
        public void Save(string profilePath)
        {
            SaveToJson(GetFileName(profilePath));
        }

        /// <summary>
        /// Asks each scene for the count stored under the literal type "items", adding that entry
        /// to every scene as a side effect.
        /// </summary>
        public int GetTotalItemCount()
        {
            return Scenes.Values.Sum(data => data.GetPlayerItemCount("items").Count);
        }

        public int GetSpecialItemCount()
        {
            return Scenes.Values.Sum(data => data.GetPlayerItemCountForSpecialItems().Count);
        }

        public int GetSpecialItemCount(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].GetPlayerItemCountForSpecialItems().Count;
        }

        /// <summary>
        /// Returns a shuffled order of 1 to count, kept per scene and regenerated only when missing
        /// or shorter than count. For example, asking for 4 gives a permutation of 1, 2, 3 and 4,
        /// and a later request for 3 returns that same four-element list. The stored list itself is
        /// returned, so callers that change it change the saved order.
        /// </summary>
        public List<int> GetSpecialItemOrder(string sceneName, int count, System.Random random)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            if (Scenes[sceneName].SpecialItemOrder == null || Scenes[sceneName].SpecialItemOrder.Count < count)
            {
                // Shuffle is the collections extension from the imported game-kit namespace,
                // driven by the caller's random source so the order can be reproduced.
                Scenes[sceneName].SpecialItemOrder = Enumerable.Range(1, count).Shuffle(random).ToList();
            }

            return Scenes[sceneName].SpecialItemOrder;
        }

        /// <summary>
        /// Counts scenes, not levels: each scene whose flag for the chosen mode is set adds one.
        /// </summary>
        public int GetSceneLevelsCompleteCount(bool isUnlimitedMode)
        {
            if (!isUnlimitedMode)
            {
                return Scenes.Count(pair => pair.Value.IsComplete);
            }

            return Scenes.Count(pair => pair.Value.IsUnlimitedModeComplete);
        }

        public bool GetAnyLevelsSkipped()
        {
            return Scenes.Any(pair => pair.Value.GetAnyLevelsSkipped());
        }

        public int GetBonusItemCount(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Scenes.Add(sceneName, new PlayerSceneData());
            }

            return Scenes[sceneName].GetPlayerItemCountForBonusItems().Count;
        }

        public int GetBonusItemCount()
        {
            return Scenes.Values.Sum(data => data.GetPlayerItemCountForBonusItems().Count);
        }

        public int GetHiddenItemCount()
        {
            return Scenes.Values.Sum(data => data.GetPlayerItemCountForHiddenItems().Count);
        }

        /// <summary>
        /// Resets main-game scene state plus MapGroup, TotalScore and CurrentSceneName, but keeps
        /// LevelProgress entries, game-mode counters, unlimited-mode indexes, totals for time and
        /// bonus, unlock flags and achievements. ItemCounts is emptied for every item type, which
        /// also removes counts used by unlimited mode. Nothing is saved here.
        /// </summary>
        public void ClearMainGame()
        {
            foreach (var scene in Scenes)
            {
                scene.Value.ItemCounts?.Clear();
                scene.Value.IsSpecialItemFound = false;
                scene.Value.IsBonusItemFound = false;
                scene.Value.IsComplete = false;
                scene.Value.ShowSpecialItemHint = false;
                scene.Value.Passes = 0;
                scene.Value.LevelIndex = 0;
                scene.Value.SpecialItemOrder?.Clear();
            }

            MapGroup = 0;
            TotalScore = 0;
            CurrentSceneName = "";
        }

        /// <summary>
        /// Like ClearMainGame, this empties every scene's ItemCounts for all types, main-game
        /// counts included.
        /// </summary>
        public void ClearUnlimitedMode()
        {
            foreach (var scene in Scenes)
            {
                scene.Value.ItemCounts?.Clear();
                scene.Value.IsUnlimitedModeComplete = false;
                scene.Value.UnlimitedModeLevelIndex = 0;
            }
        }

        /// <summary>
        /// Returns the profile to its constructed state, except that CurrentSceneName becomes an
        /// empty string rather than null; the file on disk is untouched until Save.
        /// </summary>
        public void Clear()
        {
            OpenedDialogs.Clear();
            OpenedHelp.Clear();
            Scenes.Clear();
            FirstTimeFound.Clear();
            GameModeLevel.Clear();
            Achievements.Clear();
            BonusMiniGamesPlayed.Clear();
            IsBonusMiniGamesUnlocked = false;
            IsUnlimitedModeUnlocked = false;
            IsFinaleUnlocked = false;
            IsDebugItemsEnabled = false;
            IsDebugWordOnlySceneLevels = false;

            MapGroup = 0;
            BonusMapGroup = 0;
            TotalTime = 0;
            TotalScore = 0;
            TotalBonusScore = 0;

            CurrentSceneName = "";
        }

        /// <summary>
        /// Each of these counts hidden-item keys containing the word, across all scenes, e.g. keys
        /// "bear_1" and "bear_2" give 2.
        /// </summary>
        public int GetMaxCount()
        {
            return GetHiddenItemsWithId("max").Count();
        }

        public int GetBearCount()
        {
            return GetHiddenItemsWithId("bear").Count();
        }

        public int GetNinjaCount()
        {
            return GetHiddenItemsWithId("ninja").Count();
        }


        /// <summary>
        /// Uses string.Contains(string), which is an ordinal, case-sensitive substring match, so
        /// any key holding the id anywhere matches. The iterator is lazy and, on enumeration,
        /// creates a hidden-items entry in each scene that lacks one.
        /// </summary>
        private IEnumerable<string> GetHiddenItemsWithId(string id)
        {
            foreach (var sceneData in Scenes.Values)
            {
                var hiddenItemCount = sceneData.GetPlayerItemCountForHiddenItems();
                foreach (var s in hiddenItemCount.Keys.Where(s => s.Contains(id)))                
                {
                    yield return s;
                }
            }
        }

        private string GetFileName(string profilePath)
        {
            return Path.Combine(profilePath, fileName);
        }

        /// <summary>
        /// Shared by load and save. Replace makes loaded collections overwrite those built in the
        /// constructor instead of merging into them. Ignore for nulls and defaults drops such
        /// values from the written file, and Auto writes type names only where a runtime type
        /// differs from the declared one.
        /// </summary>
        private readonly JsonSerializer jsonSerializer = new JsonSerializer
        {
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// Populate fills this existing object instead of building a new one. A malformed file
        /// makes the JSON reader throw out of Load, since nothing here catches it.
        /// </summary>
        private void LoadFromJson(string fileName)
        {
            using (var sr = new StreamReader(fileName))
            {
                using (var jsonTextReader = new JsonTextReader(sr))
                {

                    jsonSerializer.Populate(jsonTextReader, this);
                }
            }

        }

        /// <summary>
        /// StreamWriter creates or overwrites the file; the profile folder must already exist.
        /// </summary>
        private void SaveToJson(string fileName)
        {
            log.LogFormat(LogType.Log, "saving player progress... {0}", fileName);
            
            using (var sw = new StreamWriter(fileName))
            {
                using (var jsonWriter = new JsonTextWriter(sw))
                {
                    jsonWriter.Formatting = Formatting.Indented;
                    jsonSerializer.Serialize(jsonWriter, this);
                }
            }
        }

        /// <summary>
        /// One scene's saved state for both the main game and unlimited mode; the lists and
        /// dictionary may be null after loading and are created on first use by the getters.
        /// </summary>
        public class PlayerSceneData
        {
            [JsonProperty("isSpecialItemFound")]
            public bool IsSpecialItemFound { get; set; }

            [JsonProperty("isBonusItemFound")]
            public bool IsBonusItemFound { get; set; }

            [JsonProperty("isComplete")]
            [DefaultValue(false)]
            public bool IsComplete { get; set; }

            [JsonProperty("isUnlimitedModeComplete")]
            [DefaultValue(false)]
            public bool IsUnlimitedModeComplete { get; set; }

            [JsonProperty("passes")]
            public int Passes { get; set; }

            /// <summary>
            /// The number of main-game completions recorded for the scene, raised by
            /// OnGameModeComplete.
            /// </summary>
            [JsonProperty("levelIndex")]
            public int LevelIndex { get; set; }

            [JsonProperty("unlimitedModeLevelIndex")]
            public int UnlimitedModeLevelIndex { get; set; }

            [JsonProperty("itemCounts")]
            public Dictionary<string, PlayerItemCount> ItemCounts { get; set; }

            [JsonProperty("specialItemOrder")]
            public List<int> SpecialItemOrder { get; set; }

            [JsonProperty("showSpecialItemHint")]
            [DefaultValue(false)]
            public bool ShowSpecialItemHint { get; set; }

            [JsonProperty("levelProgress")]
            public List<PlayerLevelProgress> LevelProgress { get; set; }

            /// <summary>
            /// The list is created when null, so later calls to SetPlayerLevelProgress on this
            /// scene can rely on it; indexes at or past Count give null.
            /// </summary>
            public PlayerLevelProgress GetPlayerLevelProgress(int level)
            {
                if (LevelProgress == null)
                {
                    LevelProgress = new List<PlayerLevelProgress>();
                }

                if (level < LevelProgress.Count)
                {
                    return LevelProgress[level];
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Pads the list up to the index with empty entries, so the gap levels below the level
            /// stay unplayed; with Count 2 and level 5, indices 2, 3 and 4 get null and then the
            /// Add below puts the progress at 5. Only works if the list exists, which
            /// GetPlayerLevelProgress ensures by creating it when null.
            /// </summary>
            public void SetPlayerLevelProgress(int level, PlayerLevelProgress levelProgress)
            {
                if (level > LevelProgress.Count)
                {
                    for (int i = LevelProgress.Count; i < level; i++)
                    {
                        LevelProgress.Add(null);
                    }
                }

                // After padding, Count equals level for any level beyond the old end, so new
                // levels are appended and existing ones are replaced in place.
                if (level == LevelProgress.Count)
                {
                    LevelProgress.Add(levelProgress);
                }
                else
                {
                    LevelProgress[level] = levelProgress;
                }
            }

            /// <summary>
            /// Null gap entries left by padding are skipped, and a scene with no list counts as
            /// having none skipped.
            /// </summary>
            public bool GetAnyLevelsSkipped()
            {
                return LevelProgress != null && LevelProgress.Any(progress => progress != null && progress.IsSkipped);
            }

            public PlayerItemCount GetPlayerItemCountForSpecialItems()
            {
                return GetPlayerItemCount(SpecialItems);
            }

            public PlayerItemCount GetPlayerItemCountForBonusItems()
            {
                return GetPlayerItemCount(BonusItems);
            }

            public PlayerItemCount GetPlayerItemCountForHiddenItems()
            {
                return GetPlayerItemCount(HiddenItems);
            }

            /// <summary>
            /// Creates the dictionary and the typed count on first use, so this never returns null
            /// and always hands back the stored object.
            /// </summary>
            public PlayerItemCount GetPlayerItemCount(string itemType)
            {
                if (ItemCounts == null)
                {
                    ItemCounts = new Dictionary<string, PlayerItemCount>();
                }

                if (!ItemCounts.ContainsKey(itemType))
                {
                    ItemCounts.Add(itemType, new PlayerItemCount(itemType));
                }

                return ItemCounts[itemType];
            }

            /// <summary>
            /// Keyed by the count's own ItemType, replacing any earlier entry; creates the
            /// dictionary when no getter has yet.
            /// </summary>
            public void SetPlayerItemCount(PlayerItemCount playerItemCount)
            {
                if (ItemCounts == null)
                {
                    ItemCounts = new Dictionary<string, PlayerItemCount>();
                }

                ItemCounts[playerItemCount.ItemType] = playerItemCount;
            }
        }

    }    
}
