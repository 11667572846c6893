/*
 * Plays the state greeting while the scenes swap. It fills the view from the game manager's
 * current state and fades in. Nested callbacks then unload the map scene, then "mapBack", then
 * load the game mode, each step waiting for the one before. Once the game mode has loaded, the
 * view fades out and the transition callback runs. The transition state then resets to None, and
 * the greetings scene unloads itself.
 */
using DG.Tweening;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.Audio;
using AlroVia.RoadTrip.Controllers;
using AlroVia.RoadTrip.Core;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    public class Greetings : ControllerBase
    {
        [SerializeField] private Views.Greetings greetingsView;
        
        public void Start()
        {
            greetingsView.StateName = gameManager.CurrentLocalizedStateName;
            greetingsView.Setup(gameManager.CurrentStateSprite, gameManager.CurrentBackground, gameManager.CurrentMiniGameBackground);
            greetingsView.FadeIn(OnFadeIn);
        }

        private void OnFadeIn()
        {
            app.UnloadSceneAsync(gameManager.Map, () =>
            {
                app.UnloadSceneAsync("mapBack", () =>
                {
                    gameManager.LoadGameMode(OnGameModeLoaded, null);
                });
            });
        }

        private void OnGameModeLoaded()
        {
            greetingsView.FadeOut(() =>
            {
                transitionManager.OnTransitionComplete?.Invoke();
                transitionManager.TransitionState = TransitionManager.State.None;
                app.UnloadSceneByNameAsync("greetings");
            });
        }
    }
}
