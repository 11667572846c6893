/*
 * Checks rules that sit under the flow directly on Progress, PlayerItemCount and GameManager,
 * without loading any screen. These are the records kept when a level is completed more than once,
 * the order in which the word-puzzle modes pick sets from find counts, and what a player data
 * reset deletes and keeps. Each test sets state through Progress or a fresh PlayerItemCount and
 * reads the result back from the saved data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests.Flow
{
    /// <summary>The rules under the flow: level records, set choice for the word-puzzle modes, and the player data reset.</summary>
    public class RuleTests : FlowTest
    {
        [Fact]
        public void ALevelPlayedAgainKeepsItsBestTimeAndScoreItsFirstModeLevelAndItsLatestSkip()
        {
            // Level 0 of scene1 is completed three times and level 1 once, with times 90, 60, 120
            // and 30 and scores 500, 300, 800 and 0.
            Progress.OnGameModeComplete("scene1", "word", 0, ProfilePath, 90f, 500, 1, false, false);
            Progress.OnGameModeComplete("scene1", "word", 1, ProfilePath, 60f, 300, 0, false, true);
            Progress.OnGameModeComplete("scene1", "word", 0, ProfilePath, 120f, 800, 0, false, true, true);
            Progress.OnGameModeComplete("scene1", "word", 0, ProfilePath, 30f, 0, 0, true, true);

            var saved = Saved;
            var first = saved.GetPlayerLevelProgress("scene1", 0);
            // The level 0 record reads time 90, score 800, hint count 0, mode level 0 and skipped,
            // which is what the four calls above leave.
            Assert.Equal((90f, 800, 0, 0, true), (first.Time, first.Score, first.HintCount, first.GameModeLevel, first.IsSkipped));
            Assert.Equal(1, saved.GetPlayerLevelProgress("scene1", 1).GameModeLevel);
            Assert.True(saved.GetPlayerLevelProgress("scene1", 1).IsCollectorsEdition);
            Assert.Equal(2, saved.GetLevelForGameMode("word"));
            // Every completion moves the scene on; unlimited mode keeps only its own count.
            Assert.Equal(3, saved.GetLevelIndex("scene1", false));
            Assert.Equal(1, saved.GetLevelIndex("scene1", true));
            Assert.True(saved.GetAnyLevelsSkipped());
        }

        [Fact]
        public void TheWordPuzzleModesReuseTheSetsFoundOnceMoreThanSixFindsAreKept()
        {
            // Each set holds a single Item parented under a scene1 GameObject.
            var scene = new GameObject("scene1");
            var sets = new[] { "lamp", "cup", "hat", "key" }.Select(id =>
            {
                var item = new GameObject(id).AddComponent<Item>();
                item.transform.SetParent(scene.transform);
                return new Set(id, new List<Item> { item });
            }).ToList();
            // Find counts after these calls: cup 2, hat 1, lamp and key 0.
            var counts = new PlayerItemCount("items");
            counts.OnFound("hat");
            counts.OnFound("cup");
            counts.OnFound("cup");

            // Least used first: lamp and key, both at 0, keep their given order, then hat at 1,
            // then cup at 2.
            Assert.Equal(new[] { "lamp", "key", "hat", "cup" }, counts.GetLeastFreqUsedSets(sets).Select(set => set.Id));
            // With three finds kept, GetPreviouslyUsed returns all four sets in the same order.
            Assert.Equal(new[] { "lamp", "key", "hat", "cup" }, counts.GetPreviouslyUsed(sets).Select(set => set.Id));
            for (var i = 0; i < 4; i++)
            {
                // Four more hat finds make seven kept finds in all: cup 2 and hat 5.
                counts.OnFound("hat");
            }
            // Past six finds only the sets found before are returned, cup at 2 ahead of hat at 5.
            Assert.Equal(new[] { "cup", "hat" }, counts.GetPreviouslyUsed(sets).Select(set => set.Id));
        }

        [Fact]
        public void ResettingThePlayerDataDeletesItsFilesAndKeepsTheUnlocksOnlyWhenAsked()
        {
            Progress.TotalScore = 5000;
            Progress.IsFinaleUnlocked = true;
            Progress.IsBonusMiniGamesUnlocked = true;
            Progress.SetLevelIndex("scene1", 2, false);
            Progress.Save(ProfilePath);

            // With false, only player_progress.json is left in the profile folder.
            GameManager.ResetPlayerData(false);
            Assert.Equal(new[] { "player_progress.json" }, Directory.GetFiles(ProfilePath).Select(Path.GetFileName));
            // The score and level index go back to 0, the finale and mini-game unlocks stay, and
            // unlimited mode, never unlocked here, stays locked.
            Assert.Equal((0, 0, true, true, false), (Saved.TotalScore, Saved.GetLevelIndex("scene1", false),
                Saved.IsFinaleUnlocked, Saved.IsBonusMiniGamesUnlocked, Saved.IsUnlimitedModeUnlocked));

            // Without the argument, the unlocks are reset too.
            GameManager.ResetPlayerData();
            Assert.False(Saved.IsFinaleUnlocked);
            Assert.False(Progress.IsBonusMiniGamesUnlocked);
        }
    }
}
