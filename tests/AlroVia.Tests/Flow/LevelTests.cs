using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests.Flow
{
    /// <summary>J11: a hidden-object level, from the greetings to the postcard; J22: an achievement earned in it.</summary>
    public class LevelTests : FlowTest
    {
        // The scene's item words, read by the word list from StreamingAssets.
        private readonly DataFolder data = new DataFolder("Assets/StreamingAssets/en.scene1.json",
            "{\"lamp\":\"lamp\",\"lamp1\":\"lamp\",\"lamp2\":\"lamp\",\"cup\":\"cup\",\"hat\":\"hat\",\"key\":\"key\"}");

        private RoadTrip.Game.Scene level;
        private HudScene hud;

        public LevelTests()
        {
            Screen("scene1", root =>
            {
                hud = Build<HudScene>(root);
                // The play area takes the screen; the HUD's panels and buttons lie below it.
                hud.transform.localPosition = new Vector3(0, -1000);
                var clipRect = Get<RectTransform>(hud, "clipRect");
                (clipRect.sizeDelta, clipRect.anchoredPosition) = (new Vector2(1000, 1000), new Vector2(0, 1000));
                Set(Child<RoadTrip.Controllers.Scene>(root, "Scene"), "sceneView", hud,
                    "sequenceTimings", Set(ScriptableObject.CreateInstance<SequenceTimings>(), "timings", new float[0]),
                    "clipTolerance", 0.75f, "itemScore", 100, "hintBonusScore", 500, "accuracyBonusScore", 600,
                    "speedBonusTime", 10f, "speedBonusInc", 10, "speedBonusMax", 50);
                level = new GameObject("scene1").AddComponent<RoadTrip.Game.Scene>();
                Set(level, "sets", List(new Set("lamp", List("lamp1", "lamp2")), new Set("cup", List("cup")),
                    new Set("hat", List("hat")), new Set("key", List("key"))));
                var x = 0f;
                foreach (var name in new[] { "lamp1", "lamp2", "cup", "hat", "key" })
                {
                    Item<Item>(name, x += 0.1f);
                }
                for (var i = 1; i <= 3; i++)
                {
                    Item<SpecialItem>($"sc_scene1_specialitem{i}", x += 0.1f);
                }
            });
            // No help dialog is bound for the level: its first-play help is marked seen below.
            InstallDialogs(typeof(RoadTrip.Controllers.DialogHelp));
            var help = ScriptableObject.CreateInstance<HelpMenu>();
            help.name = "help_word";
            Set(Resources.Load<GameMode>("GameModes/word"), "helpMenu", help);
            Progress.SetHelpOpenedCount("help_word", 1);
        }

        public override void Dispose()
        {
            base.Dispose();
            data.Dispose();
        }

        private void Item<T>(string name, float x) where T : Item
        {
            var item = new GameObject(name, typeof(SpriteRenderer), typeof(Animator), typeof(ItemBase), typeof(T));
            item.GetComponent<SpriteRenderer>().sprite = Art(name);
            item.transform.SetParent(level.transform, false);
            item.transform.localPosition = new Vector3(x, 0, 0);
        }

        private void Play(SceneLevelInfo info)
        {
            GameManager.Map = "map";
            GameManager.CurrentLevelIndex = 0;
            GameManager.LoadGreetings("scene1", "", info, null, null, null, null);
            Assert.True(EngineLoop.RunUntil(() => Loaded("scene1") && !Loaded("greetings"), 600));
            Assert.True(EngineLoop.RunUntil(() => hud.IsInteractable, 600));
        }

        /// <summary>Finds an item of the first set listed and not yet found with a click on it; returns the set's id.</summary>
        private string FindListed()
        {
            var set = Get<System.Collections.Generic.List<ItemLabel>>(hud.ItemListWord, "itemLabels")
                .Select(label => label.Set).First(s => s != null && !s.IsClicked);
            var item = set.Items.First(i => !i.IsClicked);
            ClickOn(item);
            item.GetComponent<ItemBase>().OnFoundComplete();
            Settle();
            return set.Id;
        }

        /// <summary>The given fingers on the screen for one frame.</summary>
        private static void Fingers(params Touch[] touches)
        {
            InputSimulation.Touches = touches;
            EngineLoop.Step();
        }

        /// <summary>A finger at x across the middle of the screen, moved by dx since the last frame.</summary>
        private static Touch Finger(float x, float dx, TouchPhase phase) =>
            new Touch { position = new Vector2(x, 540), deltaPosition = new Vector2(dx, 0), phase = phase };

        [Fact]
        public void TheLeastUsedSetsAreListedAndTheirFindsScoredAndRecorded()
        {
            Progress.GetPlayerItemCount("scene1", "items").OnFound("key");
            Progress.GetPlayerItemCount("scene1", "items").OnFound("key");
            var order = Progress.GetSpecialItemOrder("scene1", 5, new System.Random());
            order.Clear();
            order.AddRange(new[] { 3, 1, 2, 4, 5 });
            Progress.GetPlayerItemCountForSpecialItems("scene1").OnFound("sc_scene1_specialitem3");

            Play(Levels("scene1").Levels[0]);

            // The special item shown is the first unfound one in the player's order.
            Assert.True(level.GetItemById("sc_scene1_specialitem1").gameObject.activeSelf);
            Assert.False(level.GetItemById("sc_scene1_specialitem2").gameObject.activeSelf);
            // A click beside the items is a miss.
            ClickOn(Camera.main);
            var listed = new System.Collections.Generic.HashSet<string>();
            while (Shown<RoadTrip.Views.DialogSceneComplete>() == null && listed.Count < 10)
            {
                listed.Add(FindListed());
            }

            Assert.Equal(new[] { "cup", "hat", "lamp" }, listed.OrderBy(id => id));
            var saved = Saved;
            var record = saved.GetPlayerLevelProgress("scene1", 0);
            // 4 finds of 100, speed bonuses 10 + 20 + 30, hint bonus 500, accuracy bonus 600 x 4 / 5 for the miss.
            Assert.Equal(1440, record.Score);
            Assert.Equal(1440, saved.TotalScore);
            Assert.Equal("word", record.GameMode);
            Assert.Equal(1, saved.GetLevelIndex("scene1", false));
            Assert.Equal(2, saved.GetPlayerItemCount("scene1", "items")["key"]);
            Assert.Equal(1, saved.GetPlayerItemCount("scene1", "items")["lamp2"]);

            Close<RoadTrip.Views.DialogSceneComplete>();
            Assert.True(EngineLoop.RunUntil(() => Loaded("map") && !Loaded("scene1") && !Loaded("postcard"), 600));
        }

        [Fact]
        public void TheFirstShieldFoundIsExplainedWithTheTripTotal()
        {
            GameManager.Setup(2);
            Play(Levels("scene1").Levels[0]);

            ClickOn(level.GetComponentsInChildren<SpecialItem>().Single());
            Settle();

            Assert.Equal("You found a shield! Find all 10 on the trip.", Shown<RoadTrip.Views.DialogFirstTimeItemFound>().Body.text);
            Close<RoadTrip.Views.DialogFirstTimeItemFound>();
            Assert.True(Saved.GetIsFirstTimeFound("specialitem"));
        }

        [Fact]
        public void AFindThatTakesTheItemTotalToItsThresholdUnlocksItsAchievementWithABadgeAndItIsSaved()
        {
            // 499 items found in the other scene: the first find here is the 500th.
            for (var i = 0; i < 499; i++)
            {
                Progress.GetPlayerItemCount("scene2", "items").OnFound("item" + i);
            }
            // The badge prefab holds itself open for a while.
            Set(Get<RoadTrip.UI.UICanvasGroup>(Resolve<RoadTrip.Controllers.BadgeAchievementUnlocked>(), "prefab"), "holdDuration", 5f);
            Play(Levels("scene1").Levels[0]);
            Assert.Null(Shown<RoadTrip.Views.BadgeAchievementUnlocked>());

            FindListed();
            var badge = Shown<RoadTrip.Views.BadgeAchievementUnlocked>();
            Assert.Equal("found_500_items", Get<UnityEngine.UI.Image>(badge, "icon").sprite.name);
            while (Shown<RoadTrip.Views.DialogSceneComplete>() == null)
            {
                FindListed();
            }

            var saved = Saved;
            Assert.True(saved.GetIsAchievementUnlocked("found_500_items", out var popupShown));
            Assert.False(popupShown);
            Assert.False(saved.GetIsAchievementUnlocked("found_1000_items", out _));
        }

        [Fact]
        public void TheMenuOpensAndResumesOnACameraWithoutPinchZoomAndItsHelpButtonDoesNothingWithoutAHelpDialog()
        {
            // A main camera without pinch zoom.
            Object.Destroy(Camera.main.GetComponent<PinchZoom>());
            Play(Levels("scene1").Levels[0]);

            Click(hud.MenuButton);
            var menu = Shown<RoadTrip.Views.DialogMenu>();
            // With no help dialog, Help leaves the menu open, and Resume closes it.
            Click(menu.HelpButton);
            Assert.Same(menu, Shown<RoadTrip.Views.DialogMenu>());
            Click(menu.ResumeButton);

            Assert.Null(Shown<RoadTrip.Views.DialogMenu>());
            Assert.True(hud.IsInteractable);
        }

        [Fact]
        public void AFingerLeftOnTheScreenAfterAPinchPansTheZoomedCameraFromWhereItIs()
        {
            Resolve<PlayerSettings>().IsPinchZoomEnabled = true;
            Play(Levels("scene1").Levels[0]);
            var camera = Camera.main;

            // Two fingers spread apart: the camera zooms in.
            Fingers(Finger(860, 0, TouchPhase.Began), Finger(1060, 0, TouchPhase.Began));
            Fingers(Finger(760, -100, TouchPhase.Moved), Finger(1160, 100, TouchPhase.Moved));
            Assert.True(camera.orthographicSize < 5f);
            // The left finger lifts and the right one goes on to the right.
            var underFinger = camera.ScreenToWorldPoint(new Vector3(1160, 540));
            Fingers(Finger(1160, 0, TouchPhase.Stationary));
            Fingers(Finger(1260, 100, TouchPhase.Moved));

            // The scene follows the finger: what was under it still is.
            Assert.Equal(0f, Vector3.Distance(underFinger, camera.ScreenToWorldPoint(new Vector3(1260, 540))), 3);
        }

        [Fact]
        public void AFindInASilhouetteLevelWithMoreSlotsThanSetsIsScored()
        {
            // One set for the HUD's two silhouette slots.
            var info = Levels("scene1").Levels[0];
            info.GameMode = Set(ScriptableObject.CreateInstance<GameMode>(), "gameModeType", GameModeType.Scene,
                "sceneMode", SceneMode.Silhouette, "helpMenu", info.GameMode.HelpMenu);
            info.ModeInfo.TotalSets = 1;
            Play(info);

            var item = Get<List<ItemSilhouette>>(hud.ItemListSilhouette, "itemSilhouettes")[0].Set.Items[0];
            ClickOn(item);
            item.GetComponent<ItemBase>().OnFoundComplete();
            Settle();

            // The find of 100, the hint bonus 500 and the accuracy bonus 600.
            Assert.Equal(1200, Saved.GetPlayerLevelProgress("scene1", 0).Score);
        }
    }
}
