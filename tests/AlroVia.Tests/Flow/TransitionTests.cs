/*
 * Runs GameManager's two scene transitions, greetings and postcard, and the App's load and unload
 * callbacks on the engine loop. Each transition test sets Transition.TransitionState first, starts
 * the transition, then waits for the transition scene to load and to unload. It then checks which
 * scenes remain loaded and that the state is back to None.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = AlroVia.RoadTrip.Core.TransitionManager.State;

namespace AlroVia.Tests.Flow
{
    /// <summary>J10: greetings take the map down and bring the level up; the postcard takes the level down and brings back the map or the main menu.</summary>
    public class TransitionTests : FlowTest
    {
        [Fact]
        public void GreetingsSwapTheMapForTheLevelAndHandOverWhenGone()
        {
            // The map and mapBack are loaded first so that the greetings have both to take down.
            Load("mapBack");
            Load("map");
            GameManager.Map = "map";
            var level = Levels("scene1").Levels[0];
            var handedOver = 0;
            Transition.TransitionState = State.FromMap;
            // The callback counts hand-overs, so a second call would show as 2.
            Transition.OnTransitionComplete = () => handedOver++;

            GameManager.LoadGreetings("scene1", "State", level, null, null, null, null);
            Assert.True(EngineLoop.RunUntil(() => Loaded("greetings"), 100));
            // The greetings must load within 100 steps and be gone within 600, the time they get
            // to run their sequence.
            Assert.True(EngineLoop.RunUntil(() => !Loaded("greetings"), 600));

            Assert.False(Loaded("map"));
            Assert.False(Loaded("mapBack"));
            Assert.True(Loaded("scene1"));
            // Once the greetings are gone scene1 must be the active scene, and the saved current
            // scene name must follow it.
            Assert.Equal("scene1", SceneManager.GetActiveScene().name);
            Assert.Equal(1, handedOver);
            Assert.Equal(State.None, Transition.TransitionState);
            Assert.Same(level, GameManager.CurrentSceneLevelInfo);
            Assert.Equal("scene1", Saved.CurrentSceneName);
        }

        [Fact]
        public void TheAppRunsEachLoadAndUnloadCallbackOnce()
        {
            var loaded = 0;
            var unloaded = 0;
            // The title the main scene opens comes in first.
            Assert.True(EngineLoop.RunUntil(() => Loaded("title"), 100));
            // Each callback adds 1 to its counter, so a second run of either would show in the
            // counts at the end.
            Scene.App.LoadSceneAsync("map", () => loaded++);
            Assert.True(EngineLoop.RunUntil(() => Loaded("map"), 100));
            Scene.App.UnloadSceneAsync("map", () => unloaded++);
            Assert.True(EngineLoop.RunUntil(() => !Loaded("map"), 100));

            // Another scene then comes and goes by other means.
            Load("mapBack");
            // mapBack is unloaded through SceneManager with no App callback, and the counts must
            // still read 1 and 1 afterwards.
            SceneManager.UnloadSceneAsync("mapBack");
            Assert.True(EngineLoop.RunUntil(() => !Loaded("mapBack"), 100));
            Assert.Equal(1, loaded);
            Assert.Equal(1, unloaded);
        }

        [Theory]
        [InlineData(State.ReturnToMap, "map")]
        [InlineData(State.ReturnToMainMenu, "mainMenu")]
        public void ThePostcardSwapsTheLevelForWhereThePlayerReturns(State state, string destination)
        {
            Load("scene1");
            GameManager.Map = "map";
            // The state set here picks the destination the postcard returns to.
            Transition.TransitionState = state;

            GameManager.LoadPostcard();
            Assert.True(EngineLoop.RunUntil(() => Loaded("postcard"), 100));
            Assert.True(EngineLoop.RunUntil(() => !Loaded("postcard"), 600));

            Assert.False(Loaded("scene1"));
            // mapBack comes back for both destinations, the main menu included.
            Assert.True(Loaded("mapBack"));
            Assert.True(Loaded(destination));
            Assert.Equal(State.None, Transition.TransitionState);
        }
    }
}
