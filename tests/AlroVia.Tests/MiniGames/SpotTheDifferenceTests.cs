/*
 * Builds a spot-the-difference mini game in code, plays it and checks that the chosen differences
 * show in one copy of the scene only, and that finding both ends the game. The layout path set on
 * GameManager picks the level. ScenePrefab supplies a scene with three items in one set, and the
 * controller is wired by name to the view, two cameras, two side panels and the cursor region.
 * ClickOn turns an item's place in its camera's view into a point on the matching side panel and
 * clicks there through simulated input. The fields keep the cameras and panels that ClickOn needs
 * after setup.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>
    /// J19: two copies of a scene with one set of three items, seen by a left and a right camera;
    /// the layout loaded through GameManager asks for two differences.
    /// </summary>
    public class SpotTheDifferenceTests : MiniGameTest
    {
        private RectTransform leftSide, rightSide;
        private Camera leftCamera, rightCamera;

        [Fact]
        public void TheChosenItemsShowOnOneSideOnlyAndFindingBothCompletes()
        {
            GameManager.Map = "bonusMap";
            GameManager.ResourcePath = "MiniGames/SpotTheDifference/std_01";
            var view = MiniGameView<RoadTrip.Views.SpotTheDifference>();
            Set(view, "panelMiniGame", Counter<PanelMiniGame>(view, "Remain"));
            leftCamera = Add<Camera>("LeftCamera");
            rightCamera = Add<Camera>("RightCamera");
            // ClickOn uses the left camera for items at negative x and the right camera for the
            // rest.
            leftCamera.transform.position = new Vector3(-50f, 0f, -10f);
            rightCamera.transform.position = new Vector3(50f, 0f, -10f);
            leftSide = Side("LeftSide", -5f);
            rightSide = Side("RightSide", 5f);
            var region = Add<SpotTheDifferenceCursorRegion>("CursorRegion");
            region.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20f, 10f);
            Set(region, "cursor", Child<RectTransform>(region, "Cursor"));
            Add<RoadTrip.Controllers.SpotTheDifference>("SpotTheDifference", "stdView", view, "scenePrefab", ScenePrefab(),
                "leftCamera", leftCamera, "rightCamera", rightCamera, "leftSide", leftSide, "rightSide", rightSide,
                "spotTheDifferenceCursorRegion", region, "foundFx", Prefab<Transform>("FoundFx").gameObject, "itemScore", 100,
                "tolerance", 0.5f, "skipDialogs", true);
            Play();
            Settle();

            // Each chosen item shows in one copy and is hidden in the other.
            var scenes = Level.GetComponentsInChildren<Scene>();
            // The prefab's items get no BoxCollider2D, so the ones that have one gained it after
            // loading; the test takes those as the chosen differences, two as the layout asks.
            var shown = scenes.SelectMany(scene => scene.Items).Where(item => item.GetComponent<BoxCollider2D>() != null).ToList();
            Assert.Equal(2, shown.Count);
            foreach (var item in shown)
            {
                Assert.True(item.gameObject.activeSelf);
                // Single demands exactly one copy that lacks this item, and that copy's item of
                // the same name must be inactive.
                Assert.False(scenes.Single(scene => !scene.Items.Contains(item)).GetItemById(item.name).gameObject.activeSelf);
            }
            Assert.Equal("2", Text(view, "RemainCount"));

            foreach (var item in shown)
            {
                ClickOn(item);
                // The end of the item_found animation.
                item.GetComponent<ItemBase>().OnFoundComplete();
                EngineLoop.Step();
            }
            Assert.Equal("0", Text(view, "RemainCount"));
            // Two finds at itemScore 100 each give 200.
            Assert.Equal("200", Text(view, "Score"));
            Settle();
            Assert.NotNull(Shown<RoadTrip.Views.DialogMiniGameComplete>());
        }

        /// <summary>A click where the item shows in its side's picture.</summary>
        private new void ClickOn(Component item)
        {
            var isLeft = item.transform.position.x < 0f;
            var viewport = (isLeft ? leftCamera : rightCamera).WorldToViewportPoint(item.transform.position);
            var side = isLeft ? leftSide : rightSide;
            // The viewport point is re-centred on the panel and scaled by the panel's size, with z
            // set to zero: a left item at viewport (0.75, 0.5) gives (-5, 0) + (0.25, 0) × (8, 8)
            // = (-3, 0, 0).
            var world = side.position + Vector3.Scale(viewport - new Vector3(0.5f, 0.5f, viewport.z), side.sizeDelta);
            InputSimulation.MousePosition = Camera.main.WorldToScreenPoint(world);
            // A press and a release, each followed by a step, so the click spans two frames.
            InputSimulation.PressMouseButton(0);
            EngineLoop.Step();
            InputSimulation.ReleaseMouseButton(0);
            EngineLoop.Step();
        }

        private RectTransform Side(string name, float x)
        {
            var side = Add<RectTransform>(name);
            side.position = new Vector3(x, 0f, 0f);
            side.sizeDelta = new Vector2(8f, 8f);
            return side;
        }

        private Scene ScenePrefab()
        {
            var scene = Prefab<Scene>("scene1");
            // 100 pixels at 100 pixels per unit make each item's sprite one unit square.
            var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
            foreach (var (name, position) in new[] { ("a", new Vector3(-2f, 0f)), ("b", new Vector3(2f, 0f)), ("c", new Vector3(0f, 2f)) })
            {
                var item = Child<SpriteRenderer>(scene, name);
                item.sprite = sprite;
                item.transform.localPosition = position;
                item.gameObject.AddComponent<Animator>();
                item.gameObject.AddComponent<ItemBase>();
                item.gameObject.AddComponent<Item>();
            }
            // One set holds all three items; Set hands the scene back so it can serve as the
            // prefab.
            return Set(scene, "sets", new List<Set> { new Set("set", new List<string> { "a", "b", "c" }) });
        }
    }
}
