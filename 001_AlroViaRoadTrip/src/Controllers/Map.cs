/*
 * Runs the scene-selection map screen. It builds scene cards for the current map group from the
 * available scene infos, fills them from player progress, and routes each tap either to a dialog
 * that starts the scene's next level or to one that reports the scene as completed. Start wires
 * the buttons, debug keys and achievement rules, then runs the ShowMap coroutine, which plays the
 * intro and card animations, refreshes progress, shows queued achievements and ends in
 * OnShowMapComplete. After a return from a scene, CheckIfSceneComplete weighs the level index,
 * passes and special/bonus item totals against the game manager's limits to choose one dialog
 * chain, and most chains save progress and end by refreshing the map or loading the main menu.
 * mapView.IsInteractable is turned off before each dialog or animation and back on in its close or
 * completion callback, and sceneCards holds only the cards of the group on screen.
 */
using AlroVia.RoadTrip.Achievements;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.UI;
using AlroVia.RoadTrip.Views;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

using static AlroVia.RoadTrip.Core.TransitionManager;
using static AlroVia.RoadTrip.Game.SceneLevelInfo;

using Zenject;
using Map = AlroVia.RoadTrip.Views.Map;
using JetBrains.Annotations;
using QFSW.QC;

using DG.Tweening;

using I2.Loc;

using ObreMex.SuperInvoke;

namespace AlroVia.RoadTrip.Controllers
{
    // cheats starts with Map.

    [CommandPrefix("Map.")]
    public class Map : ControllerBase
    {
        /// <summary>
        /// Shared Unity logger, used for level totals, pass diagnostics and the level cheat.
        /// </summary>
        private static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// Optional binding: when no DebugCheats is bound this stays null, and Start registers no
        /// debug hotkeys.
        /// </summary>
        [InjectOptional]
        private Player.DebugCheats debugCheats;

        [Inject]
        private DialogSettings dialogSettings;
        
        [Inject]
        private DialogHelp dialogHelp;

        [Inject]
        private DialogNotification dialogNotification;

        [Inject]
        private DialogRestartSceneLevels dialogRestartSceneLevels;

        [Inject]
        private DialogSceneLevelsCompleted dialogSceneLevelsCompleted;

        [Inject]
        private DialogSceneEnter dialogSceneEnter;

        [Inject]
        private DialogSceneAllSpecialItemsFound dialogSceneAllSpecialItemsFound;

        [Inject]
        private DialogSceneAllBonusItemsFound dialogSceneAllBonusItemsFound;

        [Inject]
        private DialogAchievementUnlocked dialogAchievementUnlocked;

        [Inject]
        private DialogAchievements dialogAchievements;

        /// <summary>
        /// Start calls Setup on this cache before anything below asks it for scene levels or level
        /// totals, so every later query relies on that order.
        /// </summary>
        [SerializeField]
        private SceneLevelsCache sceneLevelsCache;

        /// <summary>
        /// Source of each scene's name, text id and thumbnail; it is filtered by edition into
        /// availableSceneInfos and also counted in ShowSceneLevelsCompleted.
        /// </summary>
        [SerializeField]
        private SceneInfos sceneInfos;

        [SerializeField]
        private Views.Map mapView;

        [SerializeField]
        private SceneCard sceneCardPrefab;

        [SerializeField]
        private bool showCheats;

        /// <summary>
        /// Resource lists per GameMode, looked up with SingleOrDefault in GetGameModeLevels: a mode
        /// with no entry gives a null resource path, and a mode listed twice makes the lookup
        /// throw.
        /// </summary>
        [Header("GameModes")]
        [SerializeField]
        private List<GameModeLevels> gameModeLevels;

        /// <summary>
        /// Cards of the group now on screen only. UpdateMapLayout clears and refills it, and
        /// UpdateMap, HideSceneCards and ShowMap walk it.
        /// </summary>
        private readonly List<SceneCard> sceneCards = new List<SceneCard>();

        /// <summary>
        /// Scenes for the running edition, in card order: the card built for index i shows
        /// availableSceneInfos[i].
        /// </summary>
        private List<SceneInfo> availableSceneInfos;

        private int cheatSceneIndex;

        /// <summary>
        /// Copied once in Start; every progress query, marker and dialog in this controller reads
        /// this copy instead of asking the game manager again.
        /// </summary>
        private bool isUnlimitedMode;

        /// <summary>
        /// DOTween timeline that grows by one random interval per newly built card; ShowMap plays
        /// it and waits on it, UpdateMapLayout replaces it, and OnDestroy kills it.
        /// </summary>
        private Sequence cardSequence;

        /// <summary>
        /// Order matters here: the cache is set up before scene infos and totals are read,
        /// UpdateMapLayout creates cardSequence before the ShowMap coroutine plays it, and input
        /// stays off until ShowMap turns it back on.
        /// </summary>
        public void Start()
        {
            // The same string is later passed to UnloadMap whenever this screen is left for the
            // main menu.
            gameManager.Map = "map";

            isUnlimitedMode =  gameManager.IsUnlimitedMode;

            // Each button's listener list is cleared before its handler is added, so running Start
            // again still leaves one handler per button.
            mapView.MainMenuButton.onClick.RemoveAllListeners();
            mapView.MainMenuButton.onClick.AddListener(OnMainMenuButtonClicked);
            mapView.HelpButton.onClick.RemoveAllListeners();
            mapView.HelpButton.onClick.AddListener(ShowHelp);
            mapView.SettingsButton.onClick.RemoveAllListeners();
            mapView.SettingsButton.onClick.AddListener(ShowSettings);
            mapView.PrevButton.onClick.RemoveAllListeners();
            mapView.PrevButton.onClick.AddListener(OnPrevButtonClicked);
            mapView.NextButton.onClick.RemoveAllListeners();
            mapView.NextButton.onClick.AddListener(OnNextButtonClicked);
            mapView.AchievementsButton.onClick.RemoveAllListeners();
            mapView.AchievementsButton.onClick.AddListener(OnAchievementsButtonClicked);

            sceneLevelsCache.Setup();

            // The edition filter sets how many cards and groups exist and which scenes the item
            // and completion cheats walk through.
            availableSceneInfos = sceneInfos.GetAvailableSceneInfos(app.IsCollectorsEdition);

            mapView.SetupGroups(availableSceneInfos.Count);
            mapView.ShowGroupCount(playerProgress.MapGroup);
            mapView.Setup(isUnlimitedMode, app.IsCollectorsEdition);

            // UpdateMapLayout builds the cards for the saved MapGroup and a new cardSequence;
            // UpdateTotalCount fills score and item totals straight from progress.
            UpdateMapLayout();
            UpdateTotalCount();

            // Taps stay blocked until ShowMap has finished its intro and any achievement popups.
            mapView.IsInteractable = false;

            // Debug hotkeys. Old listeners are removed first so reloading the map does not stack
            // them, and each item or level cheat is followed by a map refresh so the card markers
            // change at once.
            if (debugCheats != null)
            {
                debugCheats.RemoveAllListeners();
                debugCheats.AddListener(EventModifiers.None, KeyCode.B,
                    () =>
                    {
                        AddBonusItem();
                        UpdateMap();
                    });
                debugCheats.AddListener(EventModifiers.None, KeyCode.S,
                    () =>
                    {
                        AddSpecialItem();
                        UpdateMap();
                    });
                debugCheats.AddListener(EventModifiers.None, KeyCode.H,
                    () =>
                    {
                        AddHiddenItem();
                        UpdateMap();
                    });
                debugCheats.AddListener(EventModifiers.None, KeyCode.C,
                    () =>
                    {
                        // Completes the first unfinished scene, then refreshes the cards and the
                        // level total, because CompleteSceneCheat also moves level indexes.
                        CompleteSceneCheat();
                        UpdateMap();
                        UpdateTotalLevelsProgress();
                    });
                debugCheats.AddListener(EventModifiers.None, KeyCode.D,
                    () =>
                    {
                        // Sets the debug flag and saves the profile; the map is not refreshed.
                        playerProgress.IsDebugItemsEnabled = true;

                        playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                    });
                debugCheats.AddListener(EventModifiers.None, KeyCode.W,
                    () =>
                    {
                        // Sets the word-only flag and saves it; OnSceneCardButtonClicked applies
                        // it when a card is opened in normal mode.
                        playerProgress.IsDebugWordOnlySceneLevels = true;

                        playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                    });
                debugCheats.AddListener(EventModifiers.None, KeyCode.L,
                    () =>
                    {
                        // Falls back to the first configured scene when no scene has been played
                        // yet, such as on a fresh profile whose CurrentSceneName is empty.
                        var sceneName = string.IsNullOrEmpty(playerProgress.CurrentSceneName) ? sceneInfos.Scenes[0].Name : playerProgress.CurrentSceneName;
                        var levelIndex = playerProgress.GetLevelIndex(sceneName, isUnlimitedMode);


                        // Logs the index before IncrementLevelForScene moves it.
                        log.Log($"{sceneName} +Level {levelIndex}");

                        IncrementLevelForScene(sceneName);
                        UpdateMap();
                        UpdateTotalLevelsProgress();
                    });
            }

            // Registers this controller as a rule source with the achievements manager before
            // ShowMap checks the rules.
            achievementsManager.AddRules(this);

            // The coroutine starts after Start has built the layout, so every card and
            // cardSequence exist before any animation plays.
            StartCoroutine(ShowMap());
        }

        /// <summary>
        /// Same pattern as help and settings: map buttons are hidden before the dialog opens, shown
        /// again before it closes, and input is turned back on only after it has fully closed.
        /// </summary>
        private void OnAchievementsButtonClicked()
        {
            mapView.IsInteractable = false;

            // Load runs first, then Setup fills the dialog with the manager's current achievement
            // list.
            dialogAchievements.Load();

            dialogAchievements.Setup(achievementsManager.Achievements);

            dialogAchievements.OnBeforeOpen(dialog => mapView.HideButtons());
            dialogAchievements.OnBeforeClose(dialog => mapView.ShowButtons());
            dialogAchievements.OnAfterClose(dialog => mapView.IsInteractable = true);

            dialogAchievements.Open();
        }

        private IEnumerator ShowMap()
        {
            // Check if we unlocked any new achievements
            achievementsManager.CheckAchievementRules();
            achievementsManager.SetAchievements();

            mapView.AdjustPanels();

            // The panel intro and the card timeline start together and run side by side.
            var animInSequence = mapView.SetupAnimIn();

            animInSequence.Play();
            cardSequence.Play();

            yield return animInSequence.WaitForCompletion();

            // The card timeline is awaited only while DOTween still reports it active, so a
            // sequence that already finished and was killed is skipped.
            if (cardSequence.IsActive())
            {
                yield return cardSequence.WaitForCompletion();
            }

            // Level totals and each card's progress bar are updated only after both timelines end;
            // the true argument asks each card to animate its bar.
            UpdateTotalLevelsProgress();

            foreach (var card in sceneCards)
            {
                UpdateSceneProgress(card, true);
            }

            mapView.IsInteractable = true;

            // Unlock popups appear only in the collector's edition. The map is locked again while
            // they run, and once the last popup closes input returns, OnShowMapComplete runs and
            // the profile is saved.
            if (app.IsCollectorsEdition && achievementsManager.GetIsAchievementUnlocked())
            {
                mapView.IsInteractable = false;

                achievementsManager.ShowAchievements(ShowAchievement, () =>
                {
                    mapView.IsInteractable = true;

                    OnShowMapComplete();

                    playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                });
            }
            else
            {
                OnShowMapComplete();
            }
        }

        /// <summary>
        /// Shows achievements one at a time by recursion: each unlocked dialog's close handler
        /// calls this method again with the same enumerator. With two queued achievements A and B,
        /// A opens, closing A opens B, closing B makes MoveNext false, and the completion callback
        /// runs.
        /// </summary>
        private void ShowAchievement(IEnumerator<Achievement> it, Action onAllAchievementsShown)
        {
            if (it.MoveNext())
            {
                var achievement = it.Current;

                if (achievement != null)
                {
                    var unlocked = achievement.Unlocked;

                    // Unlocked holds a localization term, which is translated before display.
                    var localizedUnlockedString = LocalizationManager.GetTranslation(unlocked);

                    dialogAchievementUnlocked.Load();

                    dialogAchievementUnlocked.Setup(localizedUnlockedString, achievement.IconResource);

                    dialogAchievementUnlocked.OnAfterClose(dialog => ShowAchievement(it, onAllAchievementsShown));

                    dialogAchievementUnlocked.Open();

                    // The achievement is marked unlocked in progress right after its dialog opens;
                    // saving is left to the caller's completion callback.
                    playerProgress.SetIsAchievementUnlocked(achievement.Id, true);
                }
            }
            else
            {
                onAllAchievementsShown?.Invoke();
            }
        }

        /// <summary>
        /// Compares the levels completed in progress with the cache's level total for the current
        /// mode and edition; for example 12 completed out of 40 is passed as (12, 40) to the view.
        /// </summary>
        private void UpdateTotalLevelsProgress()
        {
            var totalLevelsCompleted = playerProgress.GetTotalLevelsCount(isUnlimitedMode);
            var totalSceneLevels = sceneLevelsCache.GetTotalSceneLevels(isUnlimitedMode, app.IsCollectorsEdition);

            log.Log($"loaded scene levels... total levels {totalSceneLevels} completed {totalLevelsCompleted}");

            mapView.ShowTotalLevelsProgress(totalLevelsCompleted, totalSceneLevels);
        }

        /// <summary>
        /// MapGroup is read before the view animates and is advanced only in the completion
        /// callback, so ShowNextGroup receives the group being left. Cards are then hidden, the
        /// layout is rebuilt with the button flag so a group built earlier is reused, and cards and
        /// counters refresh.
        /// </summary>
        private void OnNextButtonClicked()
        {
            PlaySfx("click");

            mapView.IsInteractable = false;

            mapView.ShowNextGroup(playerProgress.MapGroup, () =>
            {
                mapView.IsInteractable = true;

                playerProgress.MapGroup++;

                HideSceneCards();
                UpdateMapLayout(true);
                UpdateMap();

                mapView.ShowGroupCount(playerProgress.MapGroup);
            });
        }

        /// <summary>
        /// Mirror of the next handler: ShowPrevGroup gets the group being left, and MapGroup is
        /// lowered only after its animation completes.
        /// </summary>
        private void OnPrevButtonClicked()
        {
            PlaySfx("click");

            mapView.IsInteractable = false;

            mapView.ShowPrevGroup(playerProgress.MapGroup, () =>
            {
                mapView.IsInteractable = true;

                playerProgress.MapGroup--;

                HideSceneCards();
                UpdateMapLayout(true);
                UpdateMap();
                mapView.ShowGroupCount(playerProgress.MapGroup);
            });
        }

        /// <summary>
        /// Hides the cards of the group being left, before UpdateMapLayout clears and refills
        /// sceneCards.
        /// </summary>
        private void HideSceneCards()
        {
            foreach (var card in sceneCards)
            {
                card.Hide();
            }
        }

        /// <summary>
        /// Stops a card timeline that is still running when the map is destroyed, then drops the
        /// reference.
        /// </summary>
        private void OnDestroy()
        {
            if (cardSequence?.active ?? false)
            {
                cardSequence.Kill();
            }

            cardSequence = null;
        }

        /// <summary>
        /// Two paths. When an arrow moves to a group the view has already built, its children are
        /// reused through RestoreSceneCard and cardSequence is left as it is. Otherwise any running
        /// timeline is killed, a new one with OutBack easing is created, and CreateGroup calls
        /// InstantiateSceneCard for its slots, each adding an interval to that timeline. Either way
        /// sceneCards is rebuilt from empty, and the group buttons are updated last.
        /// </summary>
        private void UpdateMapLayout(bool isButtonUpdate = false)
        {
            sceneCards.Clear();

            if (isButtonUpdate && mapView.GetHasGroup(playerProgress.MapGroup))
            {
                mapView.ShowGroup(playerProgress.MapGroup, child =>
                {
                    RestoreSceneCard(child);
                });
            }
            else
            {
                if (cardSequence?.active ?? false)
                {
                    cardSequence.Kill();
                }

                cardSequence = DOTween.Sequence();

                cardSequence.SetEase(Ease.OutBack);

                mapView.CreateGroup(playerProgress.MapGroup, (index, parent) =>
                {
                    return InstantiateSceneCard(index, parent);
                });
            }

            mapView.UpdateGroupButtons(playerProgress.MapGroup);
        }

        /// <summary>
        /// Uses the card's GameObject name as the scene key, the same key UpdateSceneCard and
        /// UpdateSceneProgress use. Only the counts are redrawn here, without animation; all-found
        /// and completed markers keep their state until the UpdateMap that follows.
        /// </summary>
        private void RestoreSceneCard(Transform child)
        {
            var sceneCard = child.GetComponent<SceneCard>();

            if (sceneCard != null)
            {
                var sceneName = sceneCard.name;
                var specialItemCount = playerProgress.GetSpecialItemCount(sceneName);
                var bonusItemCount = playerProgress.GetBonusItemCount(sceneName);

                sceneCard.ShowSpecialItemCount(specialItemCount, false);
                sceneCard.ShowBonusItemCount(bonusItemCount, false);

                // A random delay of 0 to 0.5 s staggers the restored cards; unlike new cards,
                // these delays are not added to cardSequence.
                sceneCard.ScaleIn().SetDelay(UnityEngine.Random.Range(0.0f, 0.5f)); 

                sceneCards.Add(sceneCard);
            }
        }

        /// <summary>
        /// Factory passed to CreateGroup. It returns null for an index past the available scenes,
        /// for example index 9 when only 9 scenes (0 to 8) exist. Cards are created through the DI
        /// container so their own injected fields are filled.
        /// </summary>
        private RectTransform InstantiateSceneCard(int index, Transform parent)
        {
            if (index >= availableSceneInfos.Count)
            {
                return null;
            }

            var sceneInfo = availableSceneInfos[index];

            var newSceneCard = container.InstantiatePrefabForComponent<SceneCard>(sceneCardPrefab, parent);

            if (newSceneCard != null)
            {
                var sceneName = sceneInfo.Name;
                var specialItemCount = playerProgress.GetSpecialItemCount(sceneName);
                var bonusItemCount = playerProgress.GetBonusItemCount(sceneName);
                // When the last scene run set a found flag, the card shows one less than the
                // stored count and skips the all-found and completed markers. For example, 3
                // stored special items with the flag set show as 2 until the next UpdateSceneCard
                // redraws the card at 3.
                var foundChanged = false;

                if (playerProgress.GetIsSpecialItemFound(sceneName))
                {
                    specialItemCount--;
                    foundChanged = true;
                }

                if (playerProgress.GetIsBonusItemFound(sceneName))
                {
                    bonusItemCount--;
                    foundChanged = true;
                }

                newSceneCard
                    .Setup(sceneName, sceneInfo.TextId, sceneInfo.ThumbSprite, sceneInfo.IsCollectorsEdition, isUnlimitedMode)
                    .ShowSpecialItemCount(specialItemCount, false)
                    .ShowBonusItemCount(bonusItemCount, false);

                // In unlimited mode the all-found markers stay off whatever the counts are;
                // completion uses the mode-specific flag.
                if (!foundChanged)
                {
                    var isSceneLevelsCompleted = playerProgress.GetIsSceneLevelsCompleted(sceneName, isUnlimitedMode);
                    var allBonusItemsFound = !isUnlimitedMode && bonusItemCount >= gameManager.MaxBonusItemsInScene;
                    var allSpecialItemsFound = !isUnlimitedMode && specialItemCount >= gameManager.MaxSpecialItemsInScene;

                    newSceneCard
                        .ShowAllFoundSpecialItems(allSpecialItemsFound, false)
                        .ShowAllFoundBonusItems(allBonusItemsFound, false)
                        .ShowCompleted(isSceneLevelsCompleted, false);
                }

                // The same random delay starts the card's scale-in and lengthens cardSequence, so
                // the timeline equals the sum of the delays; four cards with 0.1, 0.4, 0.2 and 0.3
                // s give a 1.0 s sequence.
                var delay = UnityEngine.Random.Range(0.0f, 0.5f);

                newSceneCard.ScaleIn().SetDelay(delay);

                cardSequence.AppendInterval(delay);

                newSceneCard.Button.onClick.RemoveAllListeners();
                // sceneInfo is captured per card, so each button opens its own scene.
                newSceneCard.Button.onClick.AddListener(() => { OnSceneCardButtonClicked(sceneInfo); });

                sceneCards.Add(newSceneCard);
                
                return newSceneCard.RectTransform;
            }
            return null;
        }

        /// <summary>
        /// Clears the EventSystem selection so the pressed button is no longer selected. A scene
        /// already completed in this mode opens the completed dialog; otherwise the scene-enter
        /// dialog is built from the cached scene levels.
        /// </summary>
        private void OnSceneCardButtonClicked(SceneInfo sceneInfo)
        {
            PlaySfx("click");

            EventSystem.current.SetSelectedGameObject(null);

            var sceneName = sceneInfo.Name;
            var localizedSceneName = LocalizationManager.GetTranslation(sceneInfo.TextId);

            if (playerProgress.GetIsSceneLevelsCompleted(sceneName, isUnlimitedMode))
            {
                var localizedText = LocalizationManager.GetTranslation(sceneInfo.TextId);

                ShowSceneLevelsCompleted(localizedText, sceneName);
            }
            else
            {
                mapView.IsInteractable = false;

                var sceneLevels = sceneLevelsCache.GetSceneLevels(sceneName);

                if (sceneLevels != null)
                {
                    // The state name is upper-cased into a localization key, so a StateName of
                    // "abc" is looked up as "STATE_ABC".
                    var localizedStateName = LocalizationManager.GetTranslation("STATE_" + sceneLevels.StateName.ToUpper());
                    var levelIndex = playerProgress.GetLevelIndex(sceneName, isUnlimitedMode);

                    // Normal-mode debug option: the index moves to the word level that the scene
                    // levels return for it, and the new index is saved only when it differs.
                    if (!isUnlimitedMode && playerProgress.IsDebugWordOnlySceneLevels)
                    {
                        var wordLevelIndex = GetWordLevelIndex(sceneLevels, levelIndex);

                        if (levelIndex != wordLevelIndex)
                        {
                            levelIndex = wordLevelIndex;

                            playerProgress.SetLevelIndex(sceneName, levelIndex, isUnlimitedMode);

                            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                        }
                    }

                    // The level shown and played is chosen from the stored index for the current
                    // mode and edition; its mode info sets the item rows and its game mode the
                    // dialog's mode display.
                    var sceneLevelInfo = sceneLevels.GetCurrentSceneLevelInfo(levelIndex, isUnlimitedMode, app.IsCollectorsEdition);
                    var modeInfo = sceneLevelInfo.ModeInfo;
                    var gameMode = sceneLevelInfo.GameMode;
                    var specialItemCount = playerProgress.GetSpecialItemCount(sceneName);
                    var bonusItemCount = playerProgress.GetBonusItemCount(sceneName);

                    // Stays true unless Play is pressed, so cancelling brings the map buttons back
                    // while starting a scene leaves them hidden.
                    var isCancel = true;

                    dialogSceneEnter.Load();

                    // The special and bonus flags are combined with a bitwise OR for the items row
                    // and are also passed one by one to their own rows below.
                    dialogSceneEnter.SetupItems(modeInfo.SpecialItem | modeInfo.BonusItem);
                    dialogSceneEnter.SetGameMode(gameMode, sceneLevelInfo.IsCollectorsEdition);
                    dialogSceneEnter.SetupLevelProgress(levelIndex, sceneLevels.GetCount(isUnlimitedMode, app.IsCollectorsEdition));
                    dialogSceneEnter.SetupSpecialItems(specialItemCount, modeInfo.SpecialItem);
                    dialogSceneEnter.SetupBonusItems(bonusItemCount, modeInfo.BonusItem);
                    dialogSceneEnter.SetLocation(localizedSceneName, localizedStateName, sceneLevels.Thumbnail);

                    dialogSceneEnter.OnBeforeOpen(dialog => mapView.HideButtons());
                    dialogSceneEnter.OnBeforeClose(dialog => { if (isCancel) mapView.ShowButtons(); });
                    dialogSceneEnter.OnAfterClose(dialog => mapView.IsInteractable = true);

                    dialogSceneEnter.SetupPlayButton(() =>
                    {
                        PlaySfx("click");

                        isCancel = false;

                        // SetupGameMode gets the chosen level's position in the edition's list as
                        // returned by IndexOf, not the progress index used to pick it.
                        var index = sceneLevels.IndexOf(sceneLevelInfo, app.IsCollectorsEdition);

                        SetupGameMode(sceneName, sceneLevelInfo, index);

                        // The transition is marked as coming from the map before the greetings for
                        // the chosen level are loaded.
                        transitionManager.TransitionState = State.FromMap;

                        gameManager.LoadGreetings(sceneName, localizedStateName, sceneLevelInfo, sceneLevels.Background, sceneLevels.MiniGameBackground
                            , sceneLevels.StateSprite, sceneLevels.StampSprite);
                    });

                    dialogSceneEnter.Open();
                }
            }
        }

        /// <summary>
        /// Passes the edition flag along with the stored index to the scene levels' word-only
        /// lookup.
        /// </summary>
        private int GetWordLevelIndex(SceneLevels sceneLevels, int levelIndex)
        {
            return sceneLevels.GetWordOnlySceneLevelIndex(levelIndex, app.IsCollectorsEdition);
        }

        /// <summary>
        /// CurrentLevelIndex is written for every mode, including GameModeType.None. ResourcePath
        /// is written only for modes whose editor type is ResourcePathEditor; for any other mode it
        /// keeps whatever value it had.
        /// </summary>
        private void SetupGameMode(string sceneName, SceneLevelInfo sceneLevelInfo, int levelIndex)
        {
            gameManager.CurrentLevelIndex = levelIndex;

            var gameMode = sceneLevelInfo.GameMode;

            if (gameMode.GameModeType == GameModeType.None)
            {
                return;
            }

            if (gameMode.EditorType == GameMode.EditorTypes.ResourcePathEditor)
            {
                // The per-mode level counter kept in progress chooses the resource;
                // GetResourcePathForGameMode wraps it around the edition's list.
                var levelForGameMode = playerProgress.GetLevelForGameMode(sceneName, gameMode.name, levelIndex);
                var resourcePathForGameMode = GetResourcePathForGameMode(gameMode, levelForGameMode);

                gameManager.ResourcePath = resourcePathForGameMode;
            }
        }

        /// <summary>
        /// Wraps the mode level around the edition's list: with 5 entries, level 7 maps to entry 7
        /// % 5 = 2. Returns null when no entry matches the mode, and needs at least one level for
        /// the edition, since a count of zero makes the modulo throw.
        /// </summary>
        private string GetResourcePathForGameMode(GameMode gameMode, int gameModeLevel)
        {
            var levels = GetGameModeLevels(gameMode);

            if (levels != null)
            {
                var levelInfos = levels.GetGameModeLevelsForEdition(app.IsCollectorsEdition).ToList();

                return levelInfos[gameModeLevel % (levelInfos.Count)].Path;
            }
            return null;
        }

        /// <summary>
        /// SingleOrDefault gives null when no entry has this mode and throws when two entries share
        /// it.
        /// </summary>
        private GameModeLevels GetGameModeLevels(GameMode gameMode)
        {
            return gameModeLevels.SingleOrDefault(levels => levels.Mode == gameMode);
        }

        /// <summary>
        /// Reads the bonus minigame unlock straight from progress.
        /// </summary>
        private bool GetIsBonusPuzzlesUnlocked()
        {
            return playerProgress.IsBonusMiniGamesUnlocked;
        }

        /// <summary>
        /// Loads the bonus map first and unloads this map only in the load callback.
        /// </summary>
        private void OnBonusButtonClicked()
        {
            PlaySfx("click");

            gameManager.LoadMap("bonusMap", () => { gameManager.UnloadMap("map"); });
        }

        /// <summary>
        /// Only gives input back to the map.
        /// </summary>
        private void OnLevelCompleteClose(UICanvasGroup uiCanvasGroup)
        {
            mapView.IsInteractable = true;
        }

        private void ShowFinale()
        {
        }

        /// <summary>
        /// Sets both unlocks and starts loading the main menu, then turns map input back on.
        /// </summary>
        private void OnFinaleClose(UICanvasGroup uiCanvasGroup)
        {
            UnlockBonusMiniGamesAndUnlimitedMode();

            mapView.IsInteractable = true;
        }

        /// <summary>
        /// Sets both unlock requests on the game manager and loads the main menu with no completion
        /// callback, unlike the other exits, which unload "map" in theirs.
        /// </summary>
        private void UnlockBonusMiniGamesAndUnlimitedMode()
        {
            gameManager.IsUnlockBonusMiniGames = true;
            gameManager.IsUnlockUnlimitedMode = true;

            gameManager.LoadMainMenu(null);
        }

        /// <summary>
        /// On a fresh launch the map only refreshes; after a return from a scene, the last played
        /// scene goes through CheckIfSceneComplete. IsFromLaunch is then cleared, so the next
        /// ShowMap takes the return path unless it is set again.
        /// </summary>
        private void OnShowMapComplete()
        {
            if (gameManager.IsFromLaunch)
            {
                UpdateMap();
                UpdateTotalLevelsProgress();
            }
            else
            {
                if (!string.IsNullOrEmpty(playerProgress.CurrentSceneName))
                {
                    CheckIfSceneComplete(playerProgress.CurrentSceneName);
                }
            }

            if (!string.IsNullOrEmpty(playerProgress.CurrentSceneName))
            {
                // The last scene's found flags are cleared while any dialog opened above may still
                // be showing, so later card builds show stored counts without the one-less
                // adjustment.
                playerProgress.SetIsSpecialItemFound(playerProgress.CurrentSceneName, false);
                playerProgress.SetIsBonusItemFound(playerProgress.CurrentSceneName, false);
            }

            gameManager.IsFromLaunch = false;
        }

        /// <summary>
        /// Decides what follows a return from a scene. If the cache says its levels are done, the
        /// scene is either recorded as completed or restarted with a new pass. If not, later passes
        /// can unlock unlimited mode, bonus minigames or both, or show a hint about items still to
        /// find; first passes only refresh.
        /// </summary>
        private void CheckIfSceneComplete(string sceneName)
        {
            var specialItemCount = playerProgress.GetSpecialItemCount(sceneName);
            var bonusItemCount = playerProgress.GetBonusItemCount(sceneName);

            if (GetIsSceneLevelsComplete(sceneName))
            {
                // Unlimited mode: completion is recorded, saved and announced once; checking the
                // same scene again does nothing.
                if (isUnlimitedMode)
                {
                    if (!playerProgress.GetIsSceneLevelsCompleted(sceneName, isUnlimitedMode))
                    {
                        playerProgress.SetSceneLevelsCompleted(sceneName, isUnlimitedMode);

                        playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                        ShowSceneLevelsCompleted(GetLocalizedSceneName(sceneName), sceneName);
                    }
                }
                else
                {
                    // At least one item total is below its maximum: the scene restarts from level
                    // 0 on a new pass, and the dialog names the total that did reach maximum,
                    // special first. Special 5/5 with bonus 3/5 gives the all-special dialog; 2/5
                    // and 3/5 gives the plain restart dialog.
                    if (GetCanShowRestartSceneLevels(sceneName))
                    {
                        if (specialItemCount >= gameManager.MaxSpecialItemsInScene)
                        {
                            ShowAllSpecialItemsFoundDialog(GetLocalizedSceneName(sceneName), sceneName);
                        }
                        else if (bonusItemCount >= gameManager.MaxBonusItemsInScene)
                        {
                            ShowAllBonusItemsFoundDialog(GetLocalizedSceneName(sceneName), sceneName);
                        }
                        else
                        {
                            ShowRestartSceneLevelsDialog(GetLocalizedSceneName(sceneName), sceneName);
                        }
                    }
                    else
                    {
                        // Both totals at maximum: completion is recorded and announced once.
                        if (!playerProgress.GetIsSceneLevelsCompleted(sceneName, isUnlimitedMode))
                        {
                            playerProgress.SetSceneLevelsCompleted(sceneName, isUnlimitedMode);

                            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                            ShowSceneLevelsCompleted(GetLocalizedSceneName(sceneName), sceneName);
                        }
                    }
                }
            }
            else
            {
                // Levels not finished; a pass count above 0 means the scene has been restarted at
                // least once.
                var passes = playerProgress.GetPasses(sceneName);

                if (passes > 0)
                {
                    // Each "all found" value needs three things at once: the item was found in the
                    // last run, its total reached the maximum, and the game manager reports the
                    // matching mode unlocked.
                    var allSpecialItemsFound = playerProgress.GetIsSpecialItemFound(sceneName) && specialItemCount >= gameManager.MaxSpecialItemsInScene && gameManager.GetIsUnlimitedModeUnlocked();
                    var allBonusItemsFound = playerProgress.GetIsBonusItemFound(sceneName) && bonusItemCount >= gameManager.MaxBonusItemsInScene && gameManager.GetIsBonusGamesModeUnlocked();

                    log.Log($"{sceneName} passes {playerProgress.GetPasses(sceneName)} isAllSpecialItemFound {allSpecialItemsFound} isAllBonusItemFound {allBonusItemsFound}");

                    // Both rewards: the level index jumps to the level count so the card shows
                    // full progress, completion is saved, collector's-edition achievements are
                    // shown, and then the combined unlock notice leads to the main menu.
                    if (allSpecialItemsFound && allBonusItemsFound)
                    {
                        var sceneLevels = sceneLevelsCache.GetSceneLevels(sceneName);

                        if (sceneLevels != null)
                        {
                            var count = sceneLevels.GetCount(isUnlimitedMode, app.IsCollectorsEdition);

                            playerProgress.SetLevelIndex(sceneName, count, isUnlimitedMode);


                            UpdateTotalLevelsProgress();
                        }

                        playerProgress.SetSceneLevelsCompleted(sceneName, isUnlimitedMode);

                        playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                        mapView.IsInteractable = false;

                        // Check if we unlocked any new achievements
                        
                        achievementsManager.CheckAchievementRules();
                        achievementsManager.SetAchievements();

                        if (app.IsCollectorsEdition && achievementsManager.GetIsAchievementUnlocked())
                        {
                            achievementsManager.ShowAchievements(ShowAchievement, () =>
                            {
                                mapView.IsInteractable = true;

                                playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                                ShowUnlimitedModeAndBonusMiniGamesUnlocked();
                            });
                        }
                        else
                        {
                            ShowUnlimitedModeAndBonusMiniGamesUnlocked();
                        }
                    }
                    else if (allSpecialItemsFound)
                    {
                        // Only the special reward: completion is recorded only when bonus
                        // minigames were already unlocked, so the scene counts as done once both
                        // rewards are held; the unlimited-mode notice follows either way.
                        if (playerProgress.IsBonusMiniGamesUnlocked)
                        {
                            playerProgress.SetSceneLevelsCompleted(sceneName, isUnlimitedMode);

                            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                        }

                        mapView.IsInteractable = false;

                        ShowUnlimitedModeUnlocked();
                    }
                    else if (allBonusItemsFound)
                    {
                        // Mirror of the special branch: completion needs unlimited mode already
                        // unlocked, and the bonus notice follows either way.
                        if (playerProgress.IsUnlimitedModeUnlocked)
                        {
                            playerProgress.SetSceneLevelsCompleted(sceneName, isUnlimitedMode);

                            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                        }

                        mapView.IsInteractable = false;

                        ShowBonusMiniGamesUnlocked();
                    }
                    else
                    {
                        // No reward: a hint may name what is left. Special below maximum with
                        // bonus at maximum picks the special-items text; both below picks the
                        // combined text; special at maximum with bonus below picks the bonus text;
                        // both at maximum shows nothing.
                        var showNotification = false;

                        // The hint is shown only when the level just played, held in
                        // CurrentSceneLevelInfo, uses a word game mode.
                        var isWord = gameManager.CurrentSceneLevelInfo.GameMode.GetIsWord();
                    
                        var findSpecialItemsAndBonusItemsMessageText = "SCENELEVELS_FIND_SPECIALITEMS_AND_BONUSITEMS";
                        var findBonusItemsMessageText = "SCENELEVELS_FIND_BONUSITEMS";
                        var findSpecialItemsMessageText = "SCENELEVELS_FIND_SPECIALITEMS";

                        var messageText = findSpecialItemsAndBonusItemsMessageText;

                        if (specialItemCount < gameManager.MaxSpecialItemsInScene)
                        {
                            if (bonusItemCount >= gameManager.MaxBonusItemsInScene)
                            {
                                messageText = findSpecialItemsMessageText;
                            }
                            showNotification = isWord;
                        }
                        else
                        {
                            if (bonusItemCount < gameManager.MaxBonusItemsInScene)
                            {
                                messageText = findBonusItemsMessageText;
                                showNotification = isWord;
                            }
                        }

                        if (showNotification)
                        {
                            mapView.IsInteractable = false;

                            dialogNotification.Load()
                                .SetTitle(GetLocalizedSceneName(sceneName))
                                .SetBody(LocalizationManager.GetTranslation(messageText));

                            dialogNotification.OnAfterClose(dialog =>
                            {
                                mapView.IsInteractable = true;
                                UpdateMap();
                            });

                            dialogNotification.Open(0.5f);
                        }
                        else
                        {
                            UpdateMap();
                            UpdateTotalLevelsProgress(); 
                        }
                    }
                }
                else
                {
                    // First pass through the scene: only the map and level total refresh.
                    UpdateMap();
                    UpdateTotalLevelsProgress();
                }
            }
        }

        /// <summary>
        /// Searches only the scenes for the current edition and returns the raw scene name when
        /// none matches; two matching infos would make SingleOrDefault throw.
        /// </summary>
        private string GetLocalizedSceneName(string sceneName)
        {
            var sceneInfo = availableSceneInfos.SingleOrDefault(info => info.Name.Equals(sceneName));

            if (sceneInfo == null)
            {
                return sceneName;
            }

            return LocalizationManager.GetTranslation(sceneInfo.TextId);
        }

        /// <summary>
        /// A null or empty name counts as not complete, which covers a profile with no scene played
        /// yet; otherwise the cache decides from the stored level index.
        /// </summary>
        private bool GetIsSceneLevelsComplete(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return false;
            }

            return sceneLevelsCache.GetIsSceneLevelsComplete(sceneName, isUnlimitedMode, playerProgress.GetLevelIndex(sceneName, isUnlimitedMode), app.IsCollectorsEdition);
        }

        /// <summary>
        /// True unless both totals have reached their maximum; 5/5 special with 4/5 bonus gives
        /// true.
        /// </summary>
        private bool GetCanShowRestartSceneLevels(string sceneName)
        {
            var isSpecialItemsComplete = playerProgress.GetSpecialItemCount(sceneName) >= gameManager.MaxSpecialItemsInScene;
            var isBonusItemsComplete = playerProgress.GetBonusItemCount(sceneName) >= gameManager.MaxBonusItemsInScene;

            return !isSpecialItemsComplete || !isBonusItemsComplete;
        }

        /// <summary>
        /// ResetSceneLevelCount runs and saves before the dialog opens, so the restart is already
        /// stored when the dialog appears; closing it only refreshes the map.
        /// </summary>
        private void ShowRestartSceneLevelsDialog(string localizedSceneName, string sceneName)
        {
            ResetSceneLevelCount(sceneName);

            mapView.IsInteractable = false;

            dialogRestartSceneLevels.Load()
                .SetSceneName(localizedSceneName);

            dialogRestartSceneLevels.OnAfterClose(levels =>
            {
                mapView.IsInteractable = true;
                UpdateMap();
                UpdateTotalLevelsProgress();
            });

            dialogRestartSceneLevels.Open();
        }

        /// <summary>
        /// After the level reset, closing goes on to the unlimited-mode notice when the game
        /// manager reports it unlocked, otherwise back to the map.
        /// </summary>
        private void ShowAllSpecialItemsFoundDialog(string localizedSceneName, string sceneName)
        {
            ResetSceneLevelCount(sceneName);

            mapView.IsInteractable = false;

            dialogSceneAllSpecialItemsFound.Load()
                .SetSceneName(localizedSceneName);

            dialogSceneAllSpecialItemsFound.OnAfterClose(dialog =>
            {
                if (gameManager.GetIsUnlimitedModeUnlocked())
                {
                    ShowUnlimitedModeUnlocked();
                }
                else
                {
                    mapView.IsInteractable = true;
                    UpdateMap();
                    UpdateTotalLevelsProgress();
                }
            }); 

            dialogSceneAllSpecialItemsFound.Open();
        }

        /// <summary>
        /// Mirror for bonus items: closing leads to the bonus minigame notice when that mode is
        /// unlocked, otherwise back to the map.
        /// </summary>
        private void ShowAllBonusItemsFoundDialog(string localizedSceneName, string sceneName)
        {
            ResetSceneLevelCount(sceneName);

            mapView.IsInteractable = false;

            dialogSceneAllBonusItemsFound.Load()
                .SetSceneName(localizedSceneName);

            dialogSceneAllBonusItemsFound.OnAfterClose(dialog =>
            {
                if (gameManager.GetIsBonusGamesModeUnlocked())
                {
                    ShowBonusMiniGamesUnlocked();
                }
                else
                {
                    mapView.IsInteractable = true;
                    UpdateMap();
                    UpdateTotalLevelsProgress();
                }
            });

            dialogSceneAllBonusItemsFound.Open();
        }

        /// <summary>
        /// Shared notice pattern: after it closes, cards and totals refresh, unlock flags are set
        /// on the game manager, and 0.6 s later the main menu loads and this map unloads in its
        /// callback. Input is never turned back on because the map is being left.
        /// </summary>
        private void ShowUnlimitedModeAndBonusMiniGamesUnlocked()
        {
            dialogNotification.Load()
                .SetTitle(LocalizationManager.GetTranslation("CONGRATULATIONS"))
                .SetBody(LocalizationManager.GetTranslation("UNLOCKED_UNLIMITED_MODE_AND_BONUS_MINIGAMES"));

            dialogNotification.OnAfterClose(dialog =>
            {
                UpdateMap();
                UpdateTotalLevelsProgress();

                gameManager.IsUnlockBonusMiniGames = true;
                gameManager.IsUnlockUnlimitedMode = true;

                SuperInvoke.Run(0.6f, () => { gameManager.LoadMainMenu(() => { gameManager.UnloadMap("map"); }); });
            });

            dialogNotification.Open(0.5f);
        }

        /// <summary>
        /// Same pattern, setting only the unlimited-mode unlock.
        /// </summary>
        private void ShowUnlimitedModeUnlocked()
        {
            dialogNotification.Load()
                .SetTitle(LocalizationManager.GetTranslation("CONGRATULATIONS"))
                .SetBody(LocalizationManager.GetTranslation("UNLOCKED_UNLIMITED_MODE"));

            dialogNotification.OnAfterClose(dialog =>
            {
                UpdateMap();
                UpdateTotalLevelsProgress();

                gameManager.IsUnlockUnlimitedMode = true;

                SuperInvoke.Run(0.6f, () => { gameManager.LoadMainMenu(() => { gameManager.UnloadMap("map"); }); });
            });

            dialogNotification.Open(0.5f);
        }

        /// <summary>
        /// Same pattern, setting only the bonus minigame unlock.
        /// </summary>
        private void ShowBonusMiniGamesUnlocked()
        {
            dialogNotification.Load()
                .SetTitle(LocalizationManager.GetTranslation("CONGRATULATIONS"))
                .SetBody(LocalizationManager.GetTranslation("UNLOCKED_BONUS_MINIGAMES"));

            dialogNotification.OnAfterClose(dialog =>
            {
                UpdateMap();
                UpdateTotalLevelsProgress();

                gameManager.IsUnlockBonusMiniGames = true;

                SuperInvoke.Run(0.6f, () => { gameManager.LoadMainMenu(() => { gameManager.UnloadMap("map"); }); });
            });

            dialogNotification.Open(0.5f);
        }
    
        /// <summary>
        /// Same pattern, setting the finale unlock; it opens without the 0.5 argument the other
        /// notices pass.
        /// </summary>
        private void ShowFinaleUnlocked()
        {
            dialogNotification.Load()
                .SetTitle(LocalizationManager.GetTranslation("CONGRATULATIONS"))
                .SetBody(LocalizationManager.GetTranslation("UNLOCKED_FINALE"));

            dialogNotification.OnAfterClose(dialog =>
            {
                UpdateMap();
                UpdateTotalLevelsProgress();

                gameManager.IsUnlockFinale = true;

                SuperInvoke.Run(0.6f, () => { gameManager.LoadMainMenu(() => { gameManager.UnloadMap("map"); }); });
            });

            dialogNotification.Open();
        }

        /// <summary>
        /// Refreshes and returns to the main menu after 0.6 s without setting any unlock flag.
        /// </summary>
        private void ShowReturnToMainMenu()
        {
            dialogNotification.Load()
                .SetTitle(LocalizationManager.GetTranslation("CONGRATULATIONS"))
                .SetBody(LocalizationManager.GetTranslation("RESTART_GAME_MAIN_MENU"));

            dialogNotification.OnAfterClose(dialog =>
            {
                UpdateMap();
                UpdateTotalLevelsProgress();
                
                SuperInvoke.Run(0.6f, () => { gameManager.LoadMainMenu(() => { gameManager.UnloadMap("map"); }); });
            });

            dialogNotification.Open();
        }

        /// <summary>
        /// After close in unlimited mode, GetIsFinaleUnlocked with true leads to the finale notice,
        /// with false straight to the main menu, and otherwise back to the map. In normal mode, an
        /// unlocked unlimited mode gives its notice, combined with bonus minigames when those are
        /// unlocked too; otherwise bonus alone, a return-to-menu notice when progress already holds
        /// both unlocks, or back to the map.
        /// </summary>
        private void ShowSceneLevelsCompleted(string localizedSceneName, string sceneName)
        {
            mapView.IsInteractable = false;

            // The completed count is requested with true whatever the current mode, while
            // totalScenes counts the scenes of the running edition.
            var totalScenesCompleted = playerProgress.GetSceneLevelsCompleteCount(true);
            var totalScenes = sceneInfos.Count(app.IsCollectorsEdition);

            dialogSceneLevelsCompleted.Load()
                .SetSceneName(localizedSceneName, isUnlimitedMode);

            dialogSceneLevelsCompleted.Setup(totalScenesCompleted, totalScenes, isUnlimitedMode);

            dialogSceneLevelsCompleted.OnAfterClose(levels =>
            {
                if (isUnlimitedMode)
                {
                    if (gameManager.GetIsFinaleUnlocked(totalScenes, true))
                    {
                        ShowFinaleUnlocked();
                    }
                    else if (gameManager.GetIsFinaleUnlocked(totalScenes, false))
                    {
                        gameManager.LoadMainMenu(() => { gameManager.UnloadMap("map"); });
                    }
                    else
                    {
                        mapView.IsInteractable = true;
                        UpdateMap();
                        UpdateTotalLevelsProgress();
                    }
                }
                else if (gameManager.GetIsUnlimitedModeUnlocked())
                {
                    if (gameManager.GetIsBonusGamesModeUnlocked())
                    {
                        ShowUnlimitedModeAndBonusMiniGamesUnlocked();
                    }
                    else
                    {
                        ShowUnlimitedModeUnlocked();
                    }
                }
                else
                {
                    if (gameManager.GetIsBonusGamesModeUnlocked())
                    {
                        ShowBonusMiniGamesUnlocked();
                    }
                    else if (playerProgress.IsUnlimitedModeUnlocked && playerProgress.IsBonusMiniGamesUnlocked)
                    {
                        ShowReturnToMainMenu();
                    }
                    else
                    {
                        mapView.IsInteractable = true;
                        UpdateMap();
                        UpdateTotalLevelsProgress();
                    }
                }  
            });

            dialogSceneLevelsCompleted.Open();
        }

        /// <summary>
        /// Normal mode adds a pass (for example 1 becomes 2) before the level index goes back to 0
        /// and the profile is saved; unlimited mode only rewinds the index.
        /// </summary>
        private void ResetSceneLevelCount(string sceneName)
        {
            if (!isUnlimitedMode)
            {
                var passes = playerProgress.GetPasses(sceneName);

                playerProgress.SetPasses(sceneName, passes + 1);
            }

            playerProgress.SetLevelIndex(sceneName, 0, isUnlimitedMode);
            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
        }

        /// <summary>
        /// Level cheat: records the current level as played with zero time and scores; when the
        /// scene then counts as complete its index goes back to 0, and the profile is saved.
        /// </summary>
        private void IncrementLevelForScene(string sceneName)
        {
            var sceneLevels = sceneLevelsCache.GetSceneLevels(sceneName);

            if (sceneLevels != null)
            {
                var currentLevel = playerProgress.GetLevelIndex(sceneName, isUnlimitedMode);

                var currentSceneLevelInfo = sceneLevels.GetCurrentSceneLevelInfo(currentLevel, isUnlimitedMode, app.IsCollectorsEdition);
                var gameMode = currentSceneLevelInfo.GameMode;
                var isCollectorsEdition = currentSceneLevelInfo.IsCollectorsEdition;
                var index = sceneLevels.IndexOf(currentSceneLevelInfo, app.IsCollectorsEdition);

                playerProgress.OnGameModeComplete(sceneName, gameMode.name, index, playerProfiles.GetPlayerProfileDataPath(),
                    0.0f, 0, 0, isUnlimitedMode, isCollectorsEdition);

                if (GetIsSceneLevelsComplete(sceneName))
                {
                    playerProgress.SetLevelIndex(sceneName, 0, isUnlimitedMode);
                }

                playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
            }
        }

        /// <summary>
        /// Resets player data through the game manager, then redraws the totals and the cards on
        /// screen.
        /// </summary>
        private void ResetPlayer()
        {
            gameManager.ResetPlayerData();

            UpdateTotalLevelsProgress();

            UpdateMap();
        }

        /// <summary>
        /// Cheat: takes the first scene below the special-item maximum, adds the next unfound item
        /// in that scene's special-item order, saves, and runs the scene check. It stops after that
        /// scene even when no item was added.
        /// </summary>
        private void AddSpecialItem()
        {
            var random = new System.Random();

            foreach (var sceneInfo in availableSceneInfos)
            {
                var sceneName = sceneInfo.Name;

                var playerItemCount = playerProgress.GetPlayerItemCountForSpecialItems(sceneName);

                if (playerItemCount.Count < gameManager.MaxSpecialItemsInScene)
                {
                    var specialItemOrder = playerProgress.GetSpecialItemOrder(sceneName, gameManager.MaxSpecialItemsInScene, random);
                    // Ids take the form sc_<scene>_specialitem<n>, with n taken from the stored
                    // order; Except keeps that order, so the first unfound id is the next in
                    // order.
                    var itemIds = specialItemOrder.Select(i => $"sc_{sceneName}_specialitem{i}").ToList();
                    var previouslyFound = playerItemCount.GetPreviouslyFound(itemIds).ToList();
                    var newItem = itemIds.Except(previouslyFound).ToList().FirstOrDefault();

                    if (newItem != null)
                    {
                        playerItemCount.OnFound(newItem);

                        playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                    }

                    CheckIfSceneComplete(sceneName);
                    break;
                }
            }
        }

        /// <summary>
        /// Single-scene version; passing false skips CheckIfSceneComplete, so CompleteSceneCheat
        /// can add several items without opening dialogs.
        /// </summary>
        private void AddSpecialItem(string sceneName, bool isChecked = true)
        {
            var random = new System.Random();

            var playerItemCount = playerProgress.GetPlayerItemCountForSpecialItems(sceneName);

            if (playerItemCount.Count < gameManager.MaxSpecialItemsInScene)
            {
                var specialItemOrder = playerProgress.GetSpecialItemOrder(sceneName, gameManager.MaxSpecialItemsInScene, random);
                var itemIds = specialItemOrder.Select(i => $"sc_{sceneName}_specialitem{i}").ToList();
                var previouslyFound = playerItemCount.GetPreviouslyFound(itemIds).ToList();
                var newItem = itemIds.Except(previouslyFound).ToList().FirstOrDefault();

                if (newItem != null)
                {
                    playerItemCount.OnFound(newItem);

                    playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                }

                if (isChecked)
                {
                    CheckIfSceneComplete(sceneName);
                }
            }
        }

        private void RemoveSpecialItem()
        {
        }

        private void ClearSpecialItem(string sceneName)
        {
        }

        /// <summary>
        /// Completes the first scene not yet completed in the current mode and stops there.
        /// </summary>
        private void CompleteSceneCheat()
        {
           foreach (var sceneInfo in availableSceneInfos)
            {
                var sceneName = sceneInfo.Name;

                if (CompleteSceneCheat(sceneName))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Records every remaining level from the stored index to the count (index 3 of 10 records
        /// levels 3 to 9), then makes five calls each to add special and bonus items, each adding
        /// at most one and none past the maximum. Completion is then saved. Returns false for a
        /// scene already completed so the caller moves on.
        /// </summary>
        private bool CompleteSceneCheat(string sceneName)
        {
            if (!playerProgress.GetIsSceneLevelsCompleted(sceneName, isUnlimitedMode))
            {
                var sceneLevels = sceneLevelsCache.GetSceneLevels(sceneName);

                if (sceneLevels != null)
                {
                    var levelCount = sceneLevels.GetCount(isUnlimitedMode, app.IsCollectorsEdition);
                    var levelIndex = playerProgress.GetLevelIndex(sceneName, isUnlimitedMode);

                    for (var i = levelIndex; i < levelCount; ++i)
                    {
                        var currentSceneLevelInfo = sceneLevels.GetCurrentSceneLevelInfo(i, isUnlimitedMode, app.IsCollectorsEdition);
                        var gameMode = currentSceneLevelInfo.GameMode;
                        var isCollectorsEdition = currentSceneLevelInfo.IsCollectorsEdition;
                        var index = sceneLevels.IndexOf(currentSceneLevelInfo, app.IsCollectorsEdition);

                        playerProgress.OnGameModeComplete(sceneName, gameMode.name, index, playerProfiles.GetPlayerProfileDataPath(), 0.0f,
                            0, 0, isUnlimitedMode, isCollectorsEdition);
                    }
                }

                AddSpecialItem(sceneName, false);
                AddSpecialItem(sceneName, false);
                AddSpecialItem(sceneName, false);
                AddSpecialItem(sceneName, false);
                AddSpecialItem(sceneName, false);

                AddBonusItem(sceneName, false);
                AddBonusItem(sceneName, false);
                AddBonusItem(sceneName, false);
                AddBonusItem(sceneName, false);
                AddBonusItem(sceneName, false);

                playerProgress.SetSceneLevelsCompleted(sceneName, isUnlimitedMode);
                playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops at the first scene where AddHiddenItem returns true.
        /// </summary>
        private void AddHiddenItem()
        {
            foreach (var sceneInfo in availableSceneInfos)
            {
                var sceneName = sceneInfo.Name;

                if (AddHiddenItem(sceneName))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Picks a random unfound id from three fixed suffixes. Returns true whenever the scene is
        /// below the hidden-item maximum, even when all three ids were already found, so the caller
        /// stops at that scene.
        /// </summary>
        private bool AddHiddenItem(string sceneName)
        {
            var random = new System.Random();

            var playerItemCount = playerProgress.GetPlayerItemCountForHiddenItems(sceneName);

            if (playerItemCount.Count < gameManager.MaxHiddenItemsInScene)
            {
                var itemIds = new List<string> {"max", "bear", "ninja" }.Select(i => "sc_" + sceneName + "_hiddenitem_" + i).ToList();
                var previouslyFound = playerItemCount.GetPreviouslyFound(itemIds).ToList();
                var unfound = itemIds.Except(previouslyFound).ToList();

                if (unfound.Any())
                {
                    var newItem = unfound.ElementAt(random.Next(0, unfound.Count));

                    if (newItem != null)
                    {
                        playerItemCount.OnFound(newItem);

                        playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops at the first scene still below the bonus-item maximum.
        /// </summary>
        private void AddBonusItem()
        {
            foreach (var sceneInfo in availableSceneInfos)
            {
                var sceneName = sceneInfo.Name;

                if (AddBonusItem(sceneName))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Ids run sc_&lt;scene&gt;_bonusitem1 up to the maximum, so a maximum of 5 gives five ids;
        /// a random unfound one is marked found and saved, then the scene check runs unless
        /// isChecked is false.
        /// </summary>
        private bool AddBonusItem(string sceneName, bool isChecked = true)
        {
            var random = new System.Random();

            var playerItemCount = playerProgress.GetPlayerItemCountForBonusItems(sceneName);

            if (playerItemCount.Count < gameManager.MaxBonusItemsInScene)
            {
                var itemIds = Enumerable.Range(1, gameManager.MaxBonusItemsInScene).Select(i => $"sc_{sceneName}_bonusitem{i}").ToList();            
                var previouslyFound = playerItemCount.GetPreviouslyFound(itemIds).ToList();
                var unfound = itemIds.Except(previouslyFound).ToList();

                if (unfound.Any())
                {
                    var newItem = unfound.ElementAt(random.Next(0, unfound.Count));

                    playerItemCount.OnFound(newItem);

                    playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                }

                if (isChecked)
                {
                    CheckIfSceneComplete(sceneName);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes only the cards of the group on screen, then the overall score and item totals.
        /// </summary>
        private void UpdateMap()
        {
            foreach (var sceneCard in sceneCards)
            {
                UpdateSceneCard(sceneCard);
            }

            UpdateTotalCount();
        }

        /// <summary>
        /// The GameObject name is the scene key. All-found markers stay off in unlimited mode, and
        /// the progress bar animates.
        /// </summary>
        private void UpdateSceneCard(SceneCard sceneCard)
        {
            var sceneName = sceneCard.name;
            var specialItemCount = playerProgress.GetSpecialItemCount(sceneName);
            var bonusItemCount = playerProgress.GetBonusItemCount(sceneName);
            var isSceneLevelsCompleted = playerProgress.GetIsSceneLevelsCompleted(sceneName, isUnlimitedMode);

            var allBonusItemsFound = !isUnlimitedMode && bonusItemCount >= gameManager.MaxBonusItemsInScene;
            var allSpecialItemsFound = !isUnlimitedMode && specialItemCount >= gameManager.MaxSpecialItemsInScene;

            sceneCard.ShowSpecialItemCount(specialItemCount);
            sceneCard.ShowBonusItemCount(bonusItemCount);

            sceneCard.ShowAllFoundSpecialItems(allSpecialItemsFound);
            sceneCard.ShowAllFoundBonusItems(allBonusItemsFound);

            sceneCard.ShowCompleted(isSceneLevelsCompleted);

            UpdateSceneProgress(sceneCard, true);
        }

        /// <summary>
        /// A card whose name has no cached scene levels keeps its current progress display.
        /// </summary>
        private void UpdateSceneProgress(SceneCard sceneCard, bool animate)
        {
            var sceneLevels = sceneLevelsCache.GetSceneLevels(sceneCard.name);

            if (sceneLevels != null)
            {
                var count = sceneLevels.GetCount(isUnlimitedMode, app.IsCollectorsEdition);
                var levelIndex = playerProgress.GetLevelIndex(sceneCard.name, isUnlimitedMode);

                sceneCard.ShowProgress(levelIndex, count, animate);
            }
        }

        /// <summary>
        /// Item counts without a scene argument give totals across all scenes, shown against the
        /// game manager's overall maximums.
        /// </summary>
        private void UpdateTotalCount()
        {
            mapView.ShowTotalScore(playerProgress.TotalScore);
            
            mapView.ShowTotalSpecialItemsFound(playerProgress.GetSpecialItemCount(), 
                                               gameManager.MaxTotalSpecialItems);
            
            mapView.ShowTotalBonusItemsFound(playerProgress.GetBonusItemCount(),
                                             gameManager.MaxTotalBonusItems);
        }

        /// <summary>
        /// Same hide, show and re-enable pattern as the achievements dialog; ShowAll is called
        /// after Load.
        /// </summary>
        private void ShowHelp()
        {
            mapView.IsInteractable = false;
            
            dialogHelp.Load();

            dialogHelp.ShowAll();

            dialogHelp.OnBeforeOpen(help => mapView.HideButtons());
            dialogHelp.OnBeforeClose(help => mapView.ShowButtons());
            dialogHelp.OnAfterClose(help => mapView.IsInteractable = true);

            dialogHelp.Open();
        }

        /// <summary>
        /// Same pattern as help, with no extra setup.
        /// </summary>
        private void ShowSettings()
        {
            mapView.IsInteractable = false;

            dialogSettings.Load();

            dialogSettings.OnBeforeOpen(dialog => mapView.HideButtons());
            dialogSettings.OnBeforeClose(dialog => mapView.ShowButtons());
            dialogSettings.OnAfterClose(dialog => mapView.IsInteractable = true);
            
            dialogSettings.Open();
        }

        // BUTTON HANDLERS

        private void OnMainMenuButtonClicked()
        {
            // Locks input, fades the map out, then loads the main menu and unloads "map" in the
            // load callback.
            PlaySfx("click");

            mapView.IsInteractable = false;

            mapView.FadeOut(() =>
            {
                gameManager.LoadMainMenu(() => { gameManager.UnloadMap("map"); });
            });
        }

        // ACHIEVEMENTS

        [Achievement("750levels", Description = "ACHIEVEMENT_DESC_750LEVELS", Unlocked = "ACHIEVEMENT_UNLOCKED_750LEVELS", Icon = "750levels"), UsedImplicitly]
        public bool CheckCompletedAllLevels()
        {
            // Achievement rule: false in unlimited mode, whatever the counts are.
            if (isUnlimitedMode)
            {
                return false;
            }

            var totalLevelsCompleted = playerProgress.GetTotalLevelsCount(isUnlimitedMode);
            var totalSceneLevels = sceneLevelsCache.GetTotalSceneLevels(isUnlimitedMode, app.IsCollectorsEdition);

            log.Log($"loaded scene levels... total levels {totalSceneLevels} completed {totalLevelsCompleted}");

            // True when the completed count reaches the cache total and progress reports no
            // skipped level; 40 of 40 with one skipped level still gives false.
            return totalLevelsCompleted >= totalSceneLevels && !playerProgress.GetAnyLevelsSkipped();
        }
    }
}
