using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Layout;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests.Flow
{
    /// <summary>J20: the bonus mini-games map.</summary>
    public class BonusMapTests : FlowTest
    {
        [Fact]
        public void APlayedMiniGameIsReplayedOnlyOnceConfirmedAgainstAStatesBackdrop()
        {
            // The scene this mode loads is "puzzle", checked at the end.
            var mode = Set(ScriptableObject.CreateInstance<GameMode>(), "unityScene", "puzzle");
            mode.name = "tileslide";
            var sprites = new[] { Art("card_mahjong"), Art("card_tileslide") };
            var level = Set(new PuzzleLevelInfo { GameMode = mode }, "resourcePath", "MiniGames/TileSlide/level1");
            Screen("bonusMap", root =>
            {
                var cache = Set(ScriptableObject.CreateInstance<SceneLevelsCache>(), "sceneLevels", List(Levels("scene1"), Levels("scene2")));
                Set(Child<RoadTrip.Controllers.BonusMap>(root, "BonusMap"), "puzzleLevels", List(level), "modeSprites", sprites, "miniGameCardPrefab", Build<MiniGameCard>(prefabs),
                    "sceneInfos", Resources.Load<SceneInfos>("Scenes/scene_infos"), "sceneLevelsCache", cache,
                    "bonusMapView", Set(Build<RoadTrip.Views.BonusMap>(root), "mapLayout", Resources.Load<MapLayout>("Map/map_layout")));
            });
            InstallDialogs();
            // Marked played before the map loads, so the card asks before replaying.
            Progress.SetHasBonusMiniGameBeenPlayed("MiniGames/TileSlide/level1");
            // The states backdrop is loaded first, under the bonus map.
            Load("mapBack");
            Load("bonusMap");
            var map = Object.FindObjectOfType<RoadTrip.Views.BonusMap>();
            EngineLoop.Step();
            Assert.True(EngineLoop.RunUntil(() => map.IsInteractable, 300));

            // The card is the mode's, with the picture named after it.
            var card = Object.FindObjectsOfType<MiniGameCard>().Single(c => c.name == "tileslide");
            Assert.Same(sprites[1], Get<UnityEngine.UI.Image>(card, "thumbnail").sprite);
            card.Button.OnPointerClick(null);
            Settle();
            // Declining keeps the played mark and gives the map back its clicks.
            Click(Shown<RoadTrip.Views.DialogConfirmation>().NoButton);
            Assert.True(Progress.GetHasBonusMiniGameBeenPlayed("MiniGames/TileSlide/level1"));
            Assert.True(map.IsInteractable);

            card.Button.OnPointerClick(null);
            Settle();
            Click(Shown<RoadTrip.Views.DialogConfirmation>().YesButton);
            // Confirming clears the mark on disk and hands the level's path to the game manager.
            Assert.False(Saved.GetHasBonusMiniGameBeenPlayed("MiniGames/TileSlide/level1"));
            Assert.Equal("MiniGames/TileSlide/level1", GameManager.ResourcePath);
            // The puzzle scene replaces the bonus map directly, without the greetings scene.
            Assert.True(EngineLoop.RunUntil(() => Loaded("puzzle") && !Loaded("bonusMap") && !Loaded("greetings"), 600));
            // A mini-game sets no current scene.
            Assert.Null(Progress.CurrentSceneName);
        }
    }
}
