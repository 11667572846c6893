using AlroVia.Host;
using AlroVia.RoadTrip.Player;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests.Flow
{
    /// <summary>J26: the language comes from the config, then from the player; the terms from localization.csv.</summary>
    public class LanguageTests : EngineTest
    {
        [Fact]
        public void TheConfigLanguageStartsANewPlayerAndThePlayersOwnLanguageWinsAfterwards()
        {
            // German is the config's default; the CSV has English and German terms.
            using var data = new DataFolder("config.json", "{\"defaultLanguageCode\":\"de\"}",
                "Assets/StreamingAssets/localization.csv", "Key,Type,Desc,English[en],German[de]\nPLAYER_PLAYER,Text,,Traveller {0},Reisender {0}\n");
            // A build that supports German has it in its language source.
            LocalizationManager.Sources[0].Import_CSV(string.Empty, "Key,German [de]", eSpreadsheetUpdateMode.AddNewTerms);

            var scene = MainScene.Create();
            EngineLoop.Step();
            // A new player is named from the German PLAYER_PLAYER term with the number 1.
            Assert.Equal("Reisender 1", scene.PlayerProfiles.Current.Name);
            Assert.Equal("de", LocalizationManager.CurrentLanguageCode);
            var settings = scene.Container.Resolve<PlayerSettings>();
            Assert.Equal("de", settings.LanguageCode);

            // The player's own choice of English is saved to the profile before the restart.
            settings.LanguageCode = "en";
            settings.Save(scene.PlayerProfiles.GetPlayerProfileDataPath());
            EngineLoop.Reset();
            // The restart must read the same folder so it finds the saved profile.
            EngineLoop.PersistentDataPath = DataPath;
            MainScene.Create();
            EngineLoop.Step();

            // The saved English wins over the config's German.
            Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
            Assert.Equal("Traveller {0}", LocalizationManager.GetTranslation("PLAYER_PLAYER"));
        }
    }
}
