/*
 * Checks the loading and saving that the start relies on. The first test writes a config.json into
 * the folder the config asset reports, loads it and checks which values the file replaced, among
 * them hex colours and one colour that cannot be read. The other two save player settings and
 * player progress to DataPath, load them into fresh objects and compare what comes back.
 */
using System.IO;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests
{
    /// <summary>The rules the start rests on: the config override and the player's saved data.</summary>
    public class PlayerDataTests : EngineTest
    {
        [Fact]
        public void ConfigFileBesideTheProgramOverridesTheAsset()
        {
            var config = Resources.Load<Config>("config");
            var file = Path.Combine(config.GetPath(), "config.json");
            // The second splash screen has a colour that cannot be read and no duration.
            File.WriteAllText(file, "{\"defaultLanguageCode\":\"de\",\"supportedLanguageCodes\":[\"de\",\"fr\"]," +
                "\"splashScreens\":[{\"imagePath\":\"a.png\",\"backgroundColor\":\"#FF000080\",\"duration\":2}," +
                "{\"imagePath\":\"b.png\",\"backgroundColor\":\"not a colour\"}]}");
            try
            {
                config.Load();
            }
            finally
            {
                // The file is deleted even if Load throws, so it cannot reach other tests.
                File.Delete(file);
            }

            Assert.Equal("de", config.LanguageCode);
            Assert.Equal(new[] { "de", "fr" }, config.SupportedLanguages);
            // The file sets no separator, so this comma comes from somewhere other than the file.
            Assert.Equal(",", config.NumberGroupSeparator);
            Assert.Equal(2, config.SplashInfos.Count);
            // Hex FF000080 is full red with alpha 0x80, that is 128 out of 255.
            Assert.Equal(new Color(1f, 0f, 0f, 128 / 255f), config.SplashInfos[0].BackgroundColor);
            Assert.Equal(2f, config.SplashInfos[0].Duration);
            // The colour that cannot be read comes out as black.
            Assert.Equal(Color.black, config.SplashInfos[1].BackgroundColor);
        }

        [Fact]
        public void PlayerSettingsStartFromTheDefaultsAndSurviveASave()
        {
            var settings = PlayerSettings.CreateNew();
            settings.LoadFromDefault();
            Assert.Equal(0.8f, settings.MusicVolume);
            Assert.Equal(PlayerSettings.Difficulty.Relaxed, settings.CurrentDifficulty);

            settings.MusicVolume = 0.25f;
            settings.CurrentDifficulty = PlayerSettings.Difficulty.Hard;
            settings.IsSfxMuted = true;
            settings.Save(DataPath);

            var loaded = PlayerSettings.CreateNew();
            // The loaded object gets its defaults first, as a new one would, before the saved file
            // is read.
            loaded.LoadFromDefault();
            loaded.Load(DataPath);
            Assert.Equal(0.25f, loaded.MusicVolume);
            Assert.Equal(PlayerSettings.Difficulty.Hard, loaded.CurrentDifficulty);
            // This test never set the time mode, yet it reads back as Timed.
            Assert.Equal(PlayerSettings.TimeMode.Timed, loaded.CurrentTimeMode);
            Assert.True(loaded.IsSfxMuted);

            // A folder without a saved file leaves the defaults in place.
            var fresh = PlayerSettings.CreateNew();
            fresh.LoadFromDefault();
            // Nothing was saved under this folder, so there is no file to read.
            fresh.Load(Path.Combine(DataPath, "nobody"));
            Assert.Equal(0.8f, fresh.MusicVolume);
        }

        [Fact]
        public void PlayerProgressSurvivesASave()
        {
            var progress = new PlayerProgress();
            progress.TotalScore = 1200;
            progress.CurrentSceneName = "washington";
            progress.SetDialogOpenedCount("dialog_help", 3);
            progress.SetIsAchievementUnlocked("first_steps", true);
            // The same false flag is passed again when the index is read back.
            progress.SetLevelIndex("washington", 2, false);
            // A count stored for a scene that nothing has read yet.
            var found = new PlayerItemCount("items") { ["lamp"] = 1 };
            progress.SetPlayerItemCount("oregon", found);
            progress.Save(DataPath);

            var loaded = new PlayerProgress();
            loaded.Load(DataPath);
            Assert.Equal(1200, loaded.TotalScore);
            Assert.Equal("washington", loaded.CurrentSceneName);
            Assert.Equal(3, loaded.GetDialogOpenedCount("dialog_help"));
            // Only the unlock was set, yet the rewarded flag also reads as true.
            Assert.True(loaded.GetIsAchievementUnlocked("first_steps", out var isRewarded));
            Assert.True(isRewarded);
            Assert.Equal(2, loaded.GetLevelIndex("washington", false));
            // The count is read back by scene and by the name the PlayerItemCount was created
            // with.
            Assert.Equal(1, loaded.GetPlayerItemCount("oregon", "items")["lamp"]);
        }
    }
}
