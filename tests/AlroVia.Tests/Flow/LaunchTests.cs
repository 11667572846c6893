using System.Linq;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AlroVia.Tests.Flow
{
    /// <summary>J1: the publisher and studio screens, then the title, the states and the main menu.</summary>
    public class LaunchTests : FlowTest
    {
        [Fact]
        public void TheTitleLeadsThroughTheStatesToTheMainMenuWhichWelcomesANewPlayer()
        {
            // Main asked for the title as it started; each screen is built as its scene loads.
            Screen("title", root => Set(Child<RoadTrip.Controllers.Title>(root, "Title"),
                "titleView", Build<RoadTrip.Views.Title>(root), "sprites", List(Art("card1"), Art("card2"))));
            USStates states = null;
            Screen("mapBack", root =>
            {
                var view = Build<RoadTrip.Views.MapBack>(root);
                states = Get<USStates>(view, "usStates");
                // Unvisited states are shown at 0.3 alpha.
                states.States.ForEach(state => Set(state, "inActiveAlpha", 0.3f));
                // Only the second state is in the visited list.
                Set(Child<RoadTrip.Controllers.MapBack>(root, "MapBack"), "mapBackView", view, "states", List(states.States[1].name));
            });
            Screen("mainMenu", root => Set(Child<RoadTrip.Controllers.MainMenu>(root, "MainMenu"),
                "sceneInfos", Resources.Load<SceneInfos>("Scenes/scene_infos"), "mainMenuView", Build<RoadTrip.Views.MainMenu>(root)));
            InstallDialogs();

            // Up to 1200 frames for the title, the states and the main menu to load and the
            // new-player dialog to appear.
            Assert.True(EngineLoop.RunUntil(() => Shown<DialogNewPlayer>() != null, 1200));

            // The title is unloaded by then; the states stay under the menu.
            Assert.False(Loaded("title"));
            Assert.True(Loaded("mapBack"));
            Assert.True(Loaded("mainMenu"));
            // The state visited is shown active, the others faded.
            Assert.Equal(0.3f, states.States[0].Normal.color.a, 3);
            Assert.Equal(1f, states.States[1].Normal.color.a);
            var menu = UnityEngine.Object.FindObjectOfType<RoadTrip.Views.MainMenu>();
            // The player button stays hidden while the new-player dialog is up.
            Assert.False(menu.PlayerButtonContainer.gameObject.activeSelf);
            Assert.Equal(10, GameManager.MaxTotalSpecialItems);
        }

        [Fact]
        public void ThePublisherScreensAndTheStudioScreenPlayBeforeMainLoadsAndTheSplashLeaves()
        {
            // A 1000 x 500 picture beside the program, named in its config.json; a second entry names no picture.
            var png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 3, 0xE8, 0, 0, 1, 0xF4 };
            using var data = new DataFolder("splash/publisher.png", png, "config.json",
                "{\"splashScreens\":[{\"imagePath\":\"splash\\\\publisher.png\",\"backgroundColor\":\"#FF0000\",\"duration\":1},"
                + "{\"backgroundColor\":\"#000000\",\"duration\":1}]}");
            Resolve<Config>().Load();

            var prefab = Prefab<CanvasGroup>("PublisherGroup");
            prefab.gameObject.AddComponent<Image>();
            Child<Image>(prefab, "Image");
            CanvasGroup studio = null;
            Screen("splash", root =>
            {
                var rect = (RectTransform)root;
                rect.sizeDelta = new Vector2(1920, 1080);
                studio = Child<CanvasGroup>(root, "Studio");
                Set(Child<Splash>(root, "Splash"), "rectTransform", rect, "devGroup", studio, "pubGroupPrefab", prefab,
                    "fadeIn", 0.5f, "delay", 1f);
            });
            var loaded = new System.Collections.Generic.List<string>();
            // Records every scene load, so the load of main is seen even if the check runs later.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
            Load("splash");

            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("publisher") != null, 100));
            var publisher = GameObject.Find("publisher");
            Assert.Equal(new Vector2(1000, 500), publisher.transform.GetChild(0).GetComponent<Image>().sprite.rect.size);
            Assert.Equal(Color.red, publisher.GetComponent<Image>().color);
            // The picture fills the width; the bars above and below take the rest of the height.
            var top = publisher.transform.Cast<Transform>().Single(child => child.name == "top");
            // 1000 x 500 scaled to the 1920 width is 960 high; the 120 left over on a 1080 screen
            // gives 60 to each bar.
            Assert.Equal(new Vector2(0, 60), ((RectTransform)top).sizeDelta);
            Assert.Equal(0f, studio.alpha);
            // The studio must not be up within 50 frames, since the publisher screens come first.
            Assert.False(EngineLoop.RunUntil(() => studio.alpha == 1f, 50));

            // Each wait starts where the last ended, so studio, main, fade-out and unload must
            // come in this order.
            Assert.True(EngineLoop.RunUntil(() => studio.alpha == 1f, 100));
            Assert.True(EngineLoop.RunUntil(() => loaded.Contains("main"), 100));
            Assert.True(EngineLoop.RunUntil(() => studio.alpha == 0f, 100));
            Assert.True(EngineLoop.RunUntil(() => !Loaded("splash"), 100));
        }
    }
}
