using AlroVia.RoadTrip.Views;
using AlroVia.Tests.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DialogMiniGameComplete = AlroVia.RoadTrip.Controllers.DialogMiniGameComplete;
using DialogNotification = AlroVia.RoadTrip.Controllers.DialogNotification;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>
    /// The main scene with the dialogs a mini-game uses, bound by DialogInstaller, and a mini-game
    /// scene built from the game's components with their serialized fields set as the scene and
    /// prefab files would hold them. The scene's objects are injected and activated by Play.
    /// </summary>
    public abstract class MiniGameTest : DialogTest
    {
        /// <summary>The mini-game scene's root; inactive until Play.</summary>
        protected readonly GameObject Level;

        protected MiniGameTest()
        {
            Install(Dialog<DialogNotification>(NotificationView()), Dialog<DialogMiniGameComplete>(CompleteView()));
            // Bound but never opened here: the menu, the confirmation and the badge.
            Scene.Container.BindInstance(ScriptableObject.CreateInstance<RoadTrip.Controllers.DialogMenu>());
            Scene.Container.BindInstance(ScriptableObject.CreateInstance<RoadTrip.Controllers.DialogConfirmation>());
            Scene.Container.BindInstance(ScriptableObject.CreateInstance<RoadTrip.Controllers.BadgeAchievementUnlocked>());
            Level = new GameObject("Level");
            Level.SetActive(false);
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.AddComponent<Camera>();
        }

        /// <summary>Injects the scene's objects as the scene context does, activates them and runs the first frame.</summary>
        protected void Play()
        {
            foreach (var behaviour in Level.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Scene.Container.Inject(behaviour);
            }
            Level.SetActive(true);
            EngineLoop.Step();
        }

        /// <summary>A component on a new object of the scene, with its serialized fields.</summary>
        protected T Add<T>(string name, params object[] fields) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(Level.transform, false);
            return Set(gameObject.AddComponent<T>(), fields);
        }

        /// <summary>A mini-game view with the shared panels and buttons.</summary>
        protected TView MiniGameView<TView>() where TView : RoadTrip.Views.MiniGameBase
        {
            var view = Add<CanvasGroup>("View").gameObject.AddComponent<TView>();
            var stopWatch = Child<StopWatch>(view, "HintStopWatch");
            Set(stopWatch, "progress", Child<Image>(stopWatch, "Progress"), "label", Child<TextMeshProUGUI>(stopWatch, "Label"));
            var panelScore = Child<PanelScore>(view, "PanelScore");
            Set(view, "hintButtonContainer", ButtonIn(view, "Hint"), "menuButtonContainer", ButtonIn(view, "Menu"),
                "panelTop", Child<Panel>(view, "PanelTop"), "panel", Child<Panel>(view, "Panel"),
                "panelScore", Set(panelScore, "scoreLabel", Child<TextMeshProUGUI>(panelScore, "Score")),
                "hintStopWatch", stopWatch, "behind", Child<RectTransform>(view, "Behind"));
            return view;
        }

        /// <summary>A counter panel whose label is named after it.</summary>
        protected static T Counter<T>(Component parent, string name) where T : PanelMiniGame
        {
            var panel = Child<T>(parent, name);
            return Set(panel, "countLabel", Child<TextMeshProUGUI>(panel, name + "Count"));
        }

        /// <summary>A sprite prefab's renderer under parent.</summary>
        protected static SpriteRenderer SpriteIn(Component parent, string name) => Child<SpriteRenderer>(parent, name);

        /// <summary>Presses on from, drags over to and releases there.</summary>
        protected static void Drag(Component from, Component to)
        {
            InputSimulation.MousePosition = ScreenPoint(from);
            InputSimulation.PressMouseButton(0);
            EngineLoop.Step();
            InputSimulation.MousePosition = ScreenPoint(to);
            EngineLoop.Step();
            InputSimulation.ReleaseMouseButton(0);
            EngineLoop.Step();
        }

        protected static string Text(Component parent, string name) => Named<TextMeshProUGUI>(parent, name).text;

        private RoadTrip.Views.DialogNotification NotificationView()
        {
            var view = View<RoadTrip.Views.DialogNotification>("DialogNotification");
            return Set(view, "title", Child<TextMeshProUGUI>(view, "Title"), "body", Child<TextMeshProUGUI>(view, "Body"),
                "button", Child<TextMeshProUGUI>(view, "Button"));
        }

        private RoadTrip.Views.DialogMiniGameComplete CompleteView()
        {
            var view = View<RoadTrip.Views.DialogMiniGameComplete>("DialogMiniGameComplete");
            return Set(view, "scorePrevious", Child<TextMeshProUGUI>(view, "Previous"), "scoreNow", Child<TextMeshProUGUI>(view, "Now"),
                "newBestScore", Child<RectTransform>(view, "NewBest"), "totalScore", Child<TextMeshProUGUI>(view, "Total"),
                "updateDuration", 0.1f, "updateDelay", 0.05f);
        }
    }
}
