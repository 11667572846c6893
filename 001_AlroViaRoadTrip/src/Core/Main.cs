/*
 * Starts background music, applies the saved mute settings, and additively loads the "title" scene
 * unless "mainMenu", "map", "bonusMap", "mapBack" or "finale" is already loaded.
 */
using AlroVia.RoadTrip.Audio;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlroVia.RoadTrip.Core
{
    public class Main : MonoBehaviour
    {
        private static readonly ILogger log = Debug.unityLogger;

        [Zenject.Inject]
        App app;

        [Zenject.Inject]
        MusicPlayer musicPlayer;

        [Zenject.Inject]
        PlayerProfiles playerProfiles;

        [Zenject.Inject]
        PlayerSettings playerSettings;

        [SerializeField]
        float musicFadeDuration;

        public void Awake()
        {
        }

        public void Start()
        {
            log.Log(LogType.Log, "Main.Start");
            if (musicPlayer != null)
            {
                musicPlayer.PlayTracks();
            }

            // Runs whether or not a music player was injected, passing the music and sound-effect
            // mute flags from player settings.
            playerProfiles.MuteAudio(playerSettings.IsMusicMuted, playerSettings.IsSfxMuted);

            // Each early return keeps "title" from being added on top of one of these
            // already-loaded scenes.
            if (app.GetIsSceneWithNameLoaded("mainMenu"))
            {
                return;
            }

            if (app.GetIsSceneWithNameLoaded("map"))
            {
                return;
            }

            if (app.GetIsSceneWithNameLoaded("bonusMap"))
            {
                return;
            }

            if (app.GetIsSceneWithNameLoaded("mapBack"))
            {
                return;
            }

            if (app.GetIsSceneWithNameLoaded("finale"))
            {
                return;
            }
            // The by-name load skips the load if "title" is already loaded and clears any load
            // callback pending in App.
            app.LoadSceneByNameAsync("title", LoadSceneMode.Additive);
        }
    }
}
