/*
 * Base for scene controllers. It injects the app, game, transition, audio, player and achievement
 * services plus the DI container. Its sound helpers do nothing when no SfxPlayer was injected.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using UnityEngine;
    using AlroVia.RoadTrip.Audio;
    using AlroVia.RoadTrip.Core;
    using AlroVia.RoadTrip.Game;
    using AlroVia.RoadTrip.Player;
    using AlroVia.RoadTrip.Achievements;
    using Zenject;

    public abstract class ControllerBase : MonoBehaviour
    {
        [Inject] protected App app;
        [Inject] protected GameManager gameManager;
        [Inject] protected TransitionManager transitionManager;
        [Inject] protected SfxPlayer sfxPlayer;
        [Inject] protected PlayerProfiles playerProfiles;
        [Inject] protected PlayerProgress playerProgress;
        [Inject] protected PlayerSettings playerSettings;
        [Inject] protected AchievementsManager achievementsManager;
        [Inject] protected DiContainer container;
        
        protected void PlaySfx(string sfxId) {
            if (sfxPlayer != null) {
                sfxPlayer.Play(sfxId);
            }
        }

        /// <summary>
        /// Forwards to SfxPlayer.PlayOnly behind the same null check.
        /// </summary>
        protected void PlayOnly(string sfxId) {
            if (sfxPlayer != null) {
                sfxPlayer.PlayOnly(sfxId);
            }
        }

        /// <summary>
        /// Overload that passes a delay through to PlayDelayed.
        /// </summary>
        protected void PlaySfx(string sfxId, float delay) {
            if (sfxPlayer != null) {
                sfxPlayer.PlayDelayed(sfxId, delay);
            }
        }
    }
}
