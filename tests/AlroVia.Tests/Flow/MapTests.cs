/*
 * Drives the road-trip map through its screens. The constructor registers the map and main-menu
 * screens, with their controllers wired to the loaded scene infos, a levels cache of two scenes, a
 * scene-card prefab and the map layout, then installs the dialogs. Each test first sets the
 * player's mode and progress through GameManager and Progress. It then loads the map or clicks a
 * scene card, and waits on EngineLoop until a dialog shows or a scene loads. Last it checks what
 * was saved. MapCard and UnlockedOnTheMainMenu hold the load-and-wait steps that several tests
 * share.
 */
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Layout;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace AlroVia.Tests.Flow
{
    /// <summary>J8, J9, J21: the road-trip map, its levels per mode and edition, and what follows a level.</summary>
    public class MapTests : FlowTest
    {
        /// <summary>
        /// The same asset feeds the map and main-menu controllers and the tests' own checks, so an
        /// edit to it, such as disabling a scene, changes what the counts read.
        /// </summary>
        private readonly SceneInfos sceneInfos = Resources.Load<SceneInfos>("Scenes/scene_infos");

        public MapTests()
        {
            Screen("map", root =>
            {
                var map = Child<RoadTrip.Controllers.Map>(root, "Map");
                // The cache lists scene1 then scene2, built from Levels, so a level the map hands
                // to GameManager can be compared by reference with Levels("scene2").Levels[i].
                var cache = Set(ScriptableObject.CreateInstance<SceneLevelsCache>(), "sceneLevels", List(Levels("scene1"), Levels("scene2")));
                var card = Build<RoadTrip.Views.SceneCard>(prefabs);
                // The card's sceneName child gets an I2 Localize component, so the scene name on
                // each card built from this prefab can be set through localization.
                card.transform.Find("sceneName").gameObject.AddComponent<Localize>();
                Set(map, "sceneInfos", sceneInfos, "sceneLevelsCache", cache, "sceneCardPrefab", card,
                    "mapView", Set(Build<RoadTrip.Views.Map>(root), "mapLayout", Resources.Load<MapLayout>("Map/map_layout")));
            });
            // The main menu screen is needed where an unlock moves the app from the map to the
            // main menu.
            Screen("mainMenu", root => Set(Child<RoadTrip.Controllers.MainMenu>(root, "MainMenu"),
                "sceneInfos", sceneInfos, "mainMenuView", Build<RoadTrip.Views.MainMenu>(root)));
            InstallDialogs();
        }

        [Fact]
        public void EachEditionSeesItsScenesAndTheirItemTotals()
        {
            Assert.Equal(new[] { "scene1", "scene2" }, sceneInfos.GetAvailableSceneInfos(true).Select(info => info.Name));
            Assert.Equal(new[] { "scene1" }, sceneInfos.GetAvailableSceneInfos(false).Select(info => info.Name));

            // Setup takes the number of scenes open to the running edition, and the maxima
            // asserted are those it sets for that count.
            GameManager.Setup(sceneInfos.Count(Scene.App.IsCollectorsEdition));
            Assert.Equal(10, GameManager.MaxTotalSpecialItems);
            Assert.Equal(10, GameManager.MaxTotalBonusItems);
            Assert.Equal(6, GameManager.MaxTotalHiddenItems);

            // Disabling scene1 drops it from both counts: the collector's-edition count goes from
            // 2 to 1 and the other from 1 to 0.
            sceneInfos.Scenes[0].IsEnabled = false;
            Assert.Equal(1, sceneInfos.Count(true));
            Assert.Equal(0, sceneInfos.Count(false));
        }

        /// <summary>
        /// Each row gives the mode, the level index saved as played, the level index Play must
        /// open, and the COUNT and TOTAL parameters the enter dialog shows.
        /// </summary>
        [Theory]
        [InlineData(GameManager.MapMode.Normal, 1, 1, "2", "2")]
        // Past the one unlimited level, the unlimited levels start over.
        [InlineData(GameManager.MapMode.UnlimitedMode, 1, 2, "2", "1")]
        public void ASceneCardOpensTheScenesCurrentLevelAndPlayGoesToIt(GameManager.MapMode mode, int played, int level, string count, string total)
        {
            GameManager.Mode = mode;
            GameManager.IsFromLaunch = true;
            // The last argument is true only for unlimited mode, so the index is saved under the
            // count of the mode being tested.
            Progress.SetLevelIndex("scene2", played, mode == GameManager.MapMode.UnlimitedMode);
            // OnPointerClick(null) presses the card's button directly, with no event system in
            // between.
            MapCard("scene2").Button.OnPointerClick(null);
            Settle();
            var enter = Shown<RoadTrip.Views.DialogSceneEnter>();
            var progress = Get<LocalizationParamsManager>(enter, "levelCount");
            Assert.Equal(count, progress.GetParameterValue("COUNT"));
            Assert.Equal(total, progress.GetParameterValue("TOTAL"));
            // After Play the level and index are set at once, while the swap from map to scene2
            // through greetings takes frames, hence the wait.
            Click(enter.PlayButton);

            Assert.Same(Levels("scene2").Levels[level], GameManager.CurrentSceneLevelInfo);
            Assert.Equal(level, GameManager.CurrentLevelIndex);
            Assert.True(EngineLoop.RunUntil(() => Loaded("scene2") && !Loaded("map") && !Loaded("greetings"), 600));
        }

        [Fact]
        public void ASecondQuickClickOnASceneCardIsIgnoredAndTheCardTakesClicksAgainOnceItHasActed()
        {
            GameManager.IsFromLaunch = true;
            var button = MapCard("scene2").Button;
            // The card acts a moment after the click, as the prefab holds it.
            Set(button, "clickDelay", 0.2f);

            // Both clicks land before the 0.2 second delay has run, so the second one reaches the
            // card while its first click is still pending.
            button.OnPointerClick(null);
            button.OnPointerClick(null);
            Settle();
            // The dialogs are counted under the UI canvas rather than fetched with Shown, so a
            // second enter dialog would fail Single.
            Assert.Single(Scene.UICanvas.GetComponentsInChildren<RoadTrip.Views.DialogSceneEnter>());
            Close<RoadTrip.Views.DialogSceneEnter>();

            // After the first click has acted and its dialog is closed, a fresh click must open
            // the dialog again.
            button.OnPointerClick(null);
            Settle();
            Assert.NotNull(Shown<RoadTrip.Views.DialogSceneEnter>());
        }

        [Fact]
        public void AFinishedPassWithItemsStillHiddenStartsTheSceneOver()
        {
            // The map is entered from a level, not from launch, with scene1 current at level index
            // 2 and one special item found, so some of its items are still hidden.
            GameManager.IsFromLaunch = false;
            Progress.CurrentSceneName = "scene1";
            Progress.SetLevelIndex("scene1", 2, false);
            Progress.GetPlayerItemCountForSpecialItems("scene1").OnFound("sc_scene1_specialitem3");

            Load("map");
            Assert.True(EngineLoop.RunUntil(() => Shown<RoadTrip.Views.DialogRestartSceneLevels>() != null, 300));

            // The restart counts one pass, puts the level index back to 0 and leaves the levels
            // not completed, all in the saved data read before the dialog closes.
            Assert.Equal(1, Saved.GetPasses("scene1"));
            Assert.Equal(0, Saved.GetLevelIndex("scene1", false));
            Assert.False(Saved.GetIsSceneLevelsCompleted("scene1", false));
            Close<RoadTrip.Views.DialogRestartSceneLevels>();
            // Closing the restart dialog must leave no other dialog on the UI canvas.
            Assert.True(Scene.UICanvas.transform.childCount == 0);
        }

        [Fact]
        public void TheLastShieldUnlocksUnlimitedModeOnceOnTheMainMenu()
        {
            GameManager.IsFromLaunch = false;
            Progress.CurrentSceneName = "scene1";
            Progress.SetLevelIndex("scene1", 2, false);
            Progress.SetIsSpecialItemFound("scene1", true);
            // All five special items of both scenes are marked found, ten in all, with Setup(2)
            // giving the total for two scenes.
            foreach (var scene in new[] { "scene1", "scene2" })
            {
                for (var i = 1; i <= 5; i++)
                {
                    Progress.GetPlayerItemCountForSpecialItems(scene).OnFound($"sc_{scene}_specialitem{i}");
                }
            }
            GameManager.Setup(2);

            Load("map");
            Assert.True(EngineLoop.RunUntil(() => Shown<RoadTrip.Views.DialogSceneAllSpecialItemsFound>() != null, 300));
            // Finishing the pass counts it for scene1 here too, as in the restart case.
            Assert.Equal(1, Progress.GetPasses("scene1"));
            Close<RoadTrip.Views.DialogSceneAllSpecialItemsFound>();
            UnlockedOnTheMainMenu(() => Progress.IsUnlimitedModeUnlocked);

            Assert.True(Saved.IsUnlimitedModeUnlocked);
            // The unlock is in the saved data, yet after the main menu has taken it,
            // IsUnlockUnlimitedMode and GetIsUnlimitedModeUnlocked read false, and the bonus
            // mini-games stay locked.
            Assert.False(GameManager.IsUnlockUnlimitedMode);
            Assert.False(GameManager.GetIsUnlimitedModeUnlocked());
            Assert.False(Progress.IsBonusMiniGamesUnlocked);
        }

        [Fact]
        public void TheLastSceneDoneInUnlimitedModeUnlocksTheFinaleOnTheMainMenu()
        {
            // In unlimited mode scene1 sits at index 1 and scene2 is already completed, so
            // finishing scene1 completes both scenes of the unlimited pass.
            GameManager.Mode = GameManager.MapMode.UnlimitedMode;
            GameManager.IsFromLaunch = false;
            Progress.CurrentSceneName = "scene1";
            Progress.SetLevelIndex("scene1", 1, true);
            Progress.SetSceneLevelsCompleted("scene2", true);

            Load("map");
            Assert.True(EngineLoop.RunUntil(() => Shown<RoadTrip.Views.DialogSceneLevelsCompleted>() != null, 300));
            Assert.True(Saved.GetIsSceneLevelsCompleted("scene1", true));
            Close<RoadTrip.Views.DialogSceneLevelsCompleted>();
            UnlockedOnTheMainMenu(() => Progress.IsFinaleUnlocked);

            Assert.True(Saved.IsFinaleUnlocked);
            Assert.False(GameManager.IsUnlockFinale);
            // In this state GetIsFinaleUnlocked for two scenes answers false when its second
            // argument is true and true when it is false.
            Assert.False(GameManager.GetIsFinaleUnlocked(2, true));
            Assert.True(GameManager.GetIsFinaleUnlocked(2, false));
        }

        /// <summary>The map loaded until it takes clicks, and the card of that scene on it.</summary>
        private static RoadTrip.Views.SceneCard MapCard(string scene)
        {
            // mapBack comes up before map, as it does beside the map after a postcard.
            Load("mapBack");
            Load("map");
            var mapView = Object.FindObjectOfType<RoadTrip.Views.Map>();
            // The extra step gives the newly loaded view a frame before its IsInteractable is
            // polled.
            EngineLoop.Step();
            Assert.True(EngineLoop.RunUntil(() => mapView.IsInteractable, 300));
            // Cards are found by GameObject name, which must equal the scene name; Single fails if
            // there are none or more than one.
            return Object.FindObjectsOfType<RoadTrip.Views.SceneCard>().Single(card => card.name == scene);
        }

        /// <summary>The unlock notice closes, the main menu replaces the map and takes the unlock.</summary>
        private void UnlockedOnTheMainMenu(System.Func<bool> unlocked)
        {
            // The notice must show within 100 steps; once it is closed, the map must give way to
            // the main menu, and the unlock is polled after that.
            Assert.True(EngineLoop.RunUntil(() => Shown<RoadTrip.Views.DialogNotification>() != null, 100));
            Close<RoadTrip.Views.DialogNotification>();
            Assert.True(EngineLoop.RunUntil(() => Loaded("mainMenu") && !Loaded("map"), 300));
            Assert.True(EngineLoop.RunUntil(unlocked, 300));
        }
    }
}
