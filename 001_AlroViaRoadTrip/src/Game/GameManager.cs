/*
 * Coordinates the game's flow between additively loaded Unity scenes and holds the context for
 * each visit that those scenes read back: the chosen game mode, its sprites, the localized state
 * name and the resource path for mini-game layouts. A visit starts with one of the LoadGreetings
 * overloads, which store that context. LoadGameMode then loads either the map scene or the mode's
 * own puzzle scene, depending on the stored mode. The unlock checks compare counts kept in
 * PlayerProgress against totals that Setup computes, so Setup must run with the scene count first.
 * ResetPlayerData wipes saved profile files and in-memory progress, and can keep the unlock flags.
 */
using System;
using System.IO;
using AlroVia.RoadTrip.Audio;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames;
using AlroVia.RoadTrip.MiniGames.BlockSlide;
using AlroVia.RoadTrip.MiniGames.Jigsaw;
using AlroVia.RoadTrip.MiniGames.Mahjong;
using AlroVia.RoadTrip.MiniGames.Match3;
using AlroVia.RoadTrip.MiniGames.Solitaire;
using AlroVia.RoadTrip.MiniGames.SpotTheDifference;
using AlroVia.RoadTrip.MiniGames.TileSlide;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace AlroVia.RoadTrip.Game
{
    public class GameManager : MonoBehaviour
    {
        private static readonly ILogger log = Debug.unityLogger;
        
        private string currentPuzzle;
        /// <summary>
        /// Set by whichever LoadGreetings overload ran last; LoadGameMode dereferences it without a
        /// null check, so it throws if no greeting has been loaded yet.
        /// </summary>
        private GameMode currentGameMode;
        private string currentSceneName;
        private string currentLocalizedStateName;
        private Sprite currentBackground;
        private Sprite currentStateSprite;
        private Sprite currentStampSprite;
        private Sprite currentMiniGameBackground;

        /// <summary>
        /// These totals are the per-scene limits multiplied by the scene count in Setup, and they
        /// stay zero until Setup runs.
        /// </summary>
        private int maxTotalSpecialItems;
        private int maxTotalBonusItems;
        private int maxTotalHiddenItems;

        private SceneLevelInfo currentSceneLevelInfo;

        [Inject] private App app;
        [Inject] private PlayerProgress playerProgress;
        [Inject] private PlayerProfiles playerProfiles;
        [Inject] private MusicPlayer musicPlayer;
        
        /// <summary>
        /// Serialized config that supplies the per-scene item limits used by the Max…InScene
        /// properties.
        /// </summary>
        [SerializeField] private SceneConfig sceneConfig;

        public int MaxSpecialItemsInScene => sceneConfig.MaxSpecialItemsInScene;
        public int MaxBonusItemsInScene => sceneConfig.MaxBonusItemsInScene;
        public int MaxHiddenItemsInScene => sceneConfig.MaxHiddenItemsInScene;

        public int MaxTotalSpecialItems => maxTotalSpecialItems;
        public int MaxTotalBonusItems => maxTotalBonusItems;
        public int MaxTotalHiddenItems => maxTotalHiddenItems;

        public string CurrentLocalizedStateName => currentLocalizedStateName;
        
        public SceneLevelInfo CurrentSceneLevelInfo => currentSceneLevelInfo;

        public int CurrentLevelIndex { get; set; }

        public Sprite CurrentMiniGameBackground => currentMiniGameBackground;
        public Sprite CurrentBackground => currentBackground;
        public Sprite CurrentStateSprite => currentStateSprite;
        public Sprite CurrentStampSprite => currentStampSprite;
        
        public string Map { get; set; }

        public bool IsFromLaunch { get; set; }
        public bool IsPuzzleSkipped { get; set; }

        public string ResourcePath { get; set; }
        
        public bool IsUnlockBonusMiniGames { get; set; }
        public bool IsUnlockUnlimitedMode { get; set; }
        public bool IsUnlockFinale { get; set; }
        
        public enum MapMode
        {
            Normal,
            UnlimitedMode
        }

        public MapMode Mode { get; set; }
        /// <summary>
        /// Compares against the literal map name; a null or empty Map gives false instead of
        /// throwing.
        /// </summary>
        public bool IsBonusMap => !string.IsNullOrEmpty(Map) && Map.Equals("bonusMap");
        public bool IsUnlimitedMode => Mode.Equals(MapMode.UnlimitedMode);

        /// <summary>
        /// Adds the frame time to the player's total play time on every frame this component is
        /// enabled, whichever additive scene is in front.
        /// </summary>
        public void Update()
        {
            playerProgress.TotalTime += Time.deltaTime;
        }

        public void Setup(int totalScenes)
        {
            // Example: 3 bonus items per scene and 10 scenes give MaxTotalBonusItems = 30.
            maxTotalSpecialItems = MaxSpecialItemsInScene * totalScenes;
            maxTotalBonusItems = MaxBonusItemsInScene * totalScenes;
            maxTotalHiddenItems = MaxHiddenItemsInScene * totalScenes;
        }

        /// <summary>
        /// Returns true only while the saved flag is still false and the collected bonus items
        /// reach the total, so it reports the moment of unlocking; once the flag is set it returns
        /// false. Example: total 30, 30 collected, flag false gives true.
        /// </summary>
        public bool GetIsBonusGamesModeUnlocked()
        {
            if (playerProgress.IsBonusMiniGamesUnlocked)
            {
                return false;
            }

            var bonusItemCount = playerProgress.GetBonusItemCount();
            return bonusItemCount >= MaxTotalBonusItems;
        }

        /// <summary>
        /// Same pattern as the bonus check, using special items and the unlimited-mode flag.
        /// </summary>
        public bool GetIsUnlimitedModeUnlocked()
        {
            if (playerProgress.IsUnlimitedModeUnlocked)
            {
                return false;
            }

            var specialItemCount = playerProgress.GetSpecialItemCount();
            return specialItemCount >= MaxTotalSpecialItems;
        }

        /// <summary>
        /// With checkIfAlreadyUnlocked false the saved flag is ignored, and the result only says
        /// whether completed scene levels reach totalScenes. Example: 12 complete out of 12 gives
        /// true.
        /// </summary>
        public bool GetIsFinaleUnlocked(int totalScenes, bool checkIfAlreadyUnlocked)
        {
            if (checkIfAlreadyUnlocked && playerProgress.IsFinaleUnlocked)
            {
                return false;
            }

            var count = playerProgress.GetSceneLevelsCompleteCount(true);
            return count >= totalScenes;
        }

        public void LoadGreetings(string sceneName, string localizedStateName, SceneLevelInfo sceneLevelInfo, Sprite backgroundSprite, Sprite miniGameBackgroundSprite, Sprite stateSprite, Sprite stampSprite)
        {
            // The scene name is stored and written to the profile path at once; LoadGameMode later
            // reads this name for Scene-type modes.
            playerProgress.CurrentSceneName = sceneName;
            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

            currentLocalizedStateName = localizedStateName;
            currentSceneLevelInfo = sceneLevelInfo;
            currentGameMode = sceneLevelInfo.GameMode;
            currentBackground = backgroundSprite;
            currentMiniGameBackground = miniGameBackgroundSprite;
            currentStateSprite = stateSprite;
            currentStampSprite = stampSprite;

            app.LoadSceneAsync("greetings", null, LoadSceneMode.Additive);
        }
        
        /// <summary>
        /// For modes not tied to a map scene: clears the scene name without saving and keeps
        /// currentSceneLevelInfo from any earlier call.
        /// </summary>
        public void LoadGreetings(GameMode gameMode, string localizedStateName, Sprite backgroundSprite, Sprite miniGameBackgroundSprite, Sprite stateSprite, Sprite stampSprite)
        {
            playerProgress.CurrentSceneName = null;

            currentGameMode = gameMode;
            currentLocalizedStateName = localizedStateName;
            currentBackground = backgroundSprite;
            currentMiniGameBackground = miniGameBackgroundSprite;
            currentStateSprite = stateSprite;
            currentStampSprite = stampSprite;

            app.LoadSceneAsync("greetings", null, LoadSceneMode.Additive);
        }

        public void LoadPostcard()
        {
            // Asks DOTween to check its active tweens for invalid ones before the postcard scene
            // is loaded.
            DG.Tweening.DOTween.Validate();
            app.LoadSceneAsync("postcard", null, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Scene-type modes load the scene named in PlayerProgress, and every other type loads the
        /// mode's UnityScene; both report progress through onLoadingAction and finish with
        /// onGameModeLoadedAction.
        /// </summary>
        public void LoadGameMode(Action onGameModeLoadedAction, Action<float> onLoadingAction)
        {
            if (currentGameMode.GameModeType.Equals(GameModeType.Scene))
            {
                LoadScene(playerProgress.CurrentSceneName, onGameModeLoadedAction, onLoadingAction);
            }
            else
            {
                LoadPuzzleGame(currentGameMode, onGameModeLoadedAction, onLoadingAction);
            }
        }

        private void LoadScene(string sceneName, Action onSceneLoadedAction, Action<float> onLoadingAction)
        {
            currentSceneName = sceneName;
            // The loader runs as a coroutine on this MonoBehaviour, so it stops if this object is
            // deactivated or destroyed.
            StartCoroutine(app.LoadSceneAsyncWithProgress(sceneName, onSceneLoadedAction, onLoadingAction, LoadSceneMode.Additive));
        }

        private void LoadPuzzleGame(GameMode gameMode, Action onSceneLoadedAction, Action<float> onLoadingAction)
        {
            currentPuzzle = gameMode.UnityScene;
            StartCoroutine(app.LoadSceneAsyncWithProgress(currentPuzzle, onSceneLoadedAction, onLoadingAction, LoadSceneMode.Additive));
        }

        /// <summary>
        /// Map, finale and main menu load additively without progress reporting, and each one is
        /// unloaded by the same name.
        /// </summary>
        public void LoadMap(string sceneName, Action onSceneLoadedAction)
        {
            app.LoadSceneAsync(sceneName, onSceneLoadedAction, LoadSceneMode.Additive);
        }

        public void UnloadMap(string sceneName)
        {
            app.UnloadSceneByNameAsync(sceneName);
        }

        public void LoadFinale(Action onSceneLoadedAction)
        {
            app.LoadSceneAsync("finale", onSceneLoadedAction, LoadSceneMode.Additive);
        }

        public void UnloadFinale()
        {
            app.UnloadSceneByNameAsync("finale");
        }

        public void LoadMainMenu(Action onSceneLoadedAction)
        {
            app.LoadSceneAsync("mainMenu", onSceneLoadedAction, LoadSceneMode.Additive);
        }

        public void UnloadMainMenu()
        {
            app.UnloadSceneByNameAsync("mainMenu");
        }

        public Scene GetScenePrefabForMiniGame()
        {
            // Loads from Resources under "Scenes/" followed by the current scene name.
            return Resources.Load<Scene>($"Scenes/{playerProgress.CurrentSceneName}");
        }

        public HelpMenu GetHelpMenu(string gameModeName)
        {
            // Returns the current mode's help menu, or null when no mode has been chosen yet.
            return currentGameMode != null && currentGameMode.HelpMenu != null
                ? currentGameMode.HelpMenu
                : null;
        }
        
        public TileLayout GetLayoutForMahjong()
        {
            // Each layout loader reads ResourcePath, which callers must set first; Resources.Load
            // returns null when no asset of that type exists there.
            log.Log($"loading {ResourcePath}...");
            return Resources.Load<TileLayout>(ResourcePath);
        }

        public Match3Layout GetLayoutForMatch3()
        {
            log.Log($"loading {ResourcePath}...");
            return Resources.Load<Match3Layout>(ResourcePath);
        }

        public BlockSlideLayout GetLayoutForBlockSlide()
        {
            log.Log($"loading {ResourcePath}...");
            return Resources.Load<BlockSlideLayout>(ResourcePath);
        }

        public SolitaireLayout GetLayoutForSolitaire()
        {
            log.Log($"loading {ResourcePath}...");
            return Resources.Load<SolitaireLayout>(ResourcePath);
        }

        public JigsawPieces GetLayoutForJigsaw()
        {
            log.Log($"loading {ResourcePath}...");
            return Resources.Load<JigsawPieces>(ResourcePath);
        }
        
        public TileSlideLayout GetLayoutForTileSlide()
        {
            log.Log($"loading {ResourcePath}...");
            return Resources.Load<TileSlideLayout>(ResourcePath);
        }

        public SpotTheDifferenceLayout GetLayoutForSpotTheDifference()
        {
            log.Log($"loading {ResourcePath}...");
            return Resources.Load<SpotTheDifferenceLayout>(ResourcePath);
        }

        public void ResetPlayerData(bool isBonusReset = true)
        {
            log.Log($"reset player data, {nameof(isBonusReset)} = {isBonusReset}...");
            
            // The flags are read before Clear so they can be restored when isBonusReset is false.
            var previousBonusMiniGamesUnlocked = playerProgress.IsBonusMiniGamesUnlocked;
            var previousUnlimitedModeUnlocked = playerProgress.IsUnlimitedModeUnlocked;
            var previousFinaleUnlocked = playerProgress.IsFinaleUnlocked;
            
            var path = playerProfiles.GetPlayerProfileDataPath();
            // An IO failure while deleting is only logged, so the in-memory progress is still
            // cleared and saved.
            try
            {
                // Only .json files directly inside the profile folder are deleted; subfolders are
                // left alone.
                var files = Directory.GetFiles(path, "*.json");
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                log.Log(ex);
            }
            
            playerProgress.Clear();
            if (!isBonusReset)
            {
                playerProgress.IsBonusMiniGamesUnlocked = previousBonusMiniGamesUnlocked;
                playerProgress.IsUnlimitedModeUnlocked = previousUnlimitedModeUnlocked;
                playerProgress.IsFinaleUnlocked = previousFinaleUnlocked;
            }
            // Writes the cleared or partly restored progress back to the same folder whose files
            // were just removed.
            playerProgress.Save(path);
        }
    }
}
