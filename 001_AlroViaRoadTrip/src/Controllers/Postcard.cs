/*
 * Drives the postcard screen shown between a mini-game and the map or main menu. Start fills the
 * card and fades it in, after which the previous scene is unloaded and the map background is
 * loaded with either the map or the main menu, chosen by the caller's transition state. Once
 * loading finishes, the card fades out, fires any pending transition callback, resets the state to
 * None and unloads its own scene.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using Game;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using Core;

    public class Postcard : ControllerBase
    {
        [SerializeField] private Views.Postcard postcardView;

        public void Start()
        {
            postcardView.Setup(gameManager.CurrentStampSprite, gameManager.CurrentBackground, gameManager.CurrentLocalizedStateName);
            postcardView.FadeIn(OnFadeIn);
        }

        private void OnFadeIn()
        {
            app.UnloadSceneAsync(app.PreviousActiveScene, () =>
            {
                PinchZoom pinchZoom = Camera.main.GetComponent<PinchZoom>();
                if (pinchZoom != null)
                {
                    pinchZoom.ResetPinchZoom();
                }

                if (transitionManager.TransitionState == TransitionManager.State.ReturnToMap)
                {
                    // Loaded in order, "mapBack" first and the map second, and both additively so
                    // the postcard stays on screen.
                    app.LoadSceneAsync("mapBack", () => app.LoadSceneAsync(gameManager.Map, OnLoaded, LoadSceneMode.Additive), LoadSceneMode.Additive);
                }
                if (transitionManager.TransitionState == TransitionManager.State.ReturnToMainMenu)
                {
                    app.LoadSceneAsync("mapBack", () => gameManager.LoadMainMenu(OnLoaded), LoadSceneMode.Additive);
                }
            });
        }

        private void OnLoaded() 
        {
            postcardView.FadeOut(() => 
            { 
                transitionManager.OnTransitionComplete?.Invoke();
                transitionManager.TransitionState = TransitionManager.State.None; 
                app.UnloadSceneByNameAsync("postcard");
            });
        }
    }
}
