/*
 * Runs the bonus mini-game map screen. Start wires the buttons, builds the cards for the saved
 * group and starts the ShowMap coroutine, which turns input on only after the view intro and the
 * card scale-in have finished. Prev and Next let the view animate first, then change
 * playerProgress.BonusMapGroup and rebuild the cards. A group the view already holds is reused,
 * and a new one gets fresh cards on a new DOTween sequence. miniGameCards always holds the shown
 * group's cards for UpdateMap and HideCards. A card click either asks to replay a played level or
 * loads the mini-game in a random scene.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DG.Tweening;
    using I2.Loc;
    using AlroVia.RoadTrip.Core;
    using AlroVia.RoadTrip.Game;
    using AlroVia.RoadTrip.Views;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Zenject;

    public class BonusMap : ControllerBase {
        /// <summary>
        /// Returns the serialized list itself rather than a copy, so callers that change it change
        /// the map's levels.
        /// </summary>
        public System.Collections.Generic.List<PuzzleLevelInfo> PuzzleLevels => this.puzzleLevels;
        
        /// <summary>
        /// Holds the cards of the group on screen. UpdateMapLayout clears and refills it, and
        /// HideCards and UpdateMap go through it.
        /// </summary>
        readonly System.Collections.Generic.List<AlroVia.RoadTrip.Views.MiniGameCard> miniGameCards = new System.Collections.Generic.List<AlroVia.RoadTrip.Views.MiniGameCard>();

        static readonly ILogger log = UnityEngine.Debug.unityLogger;

        /// <summary>
        /// Collects placeholder callbacks timed to the end of each new card's scale-in, so ShowMap
        /// can wait for all cards. UpdateMapLayout replaces it and OnDestroy kills it.
        /// </summary>
        private Sequence cardSequence;

        [Inject] private DialogSettings dialogSettings;
        [Inject] private DialogHelp dialogHelp;
        [Inject] private DialogConfirmation dialogConfirmation;
        [Inject] private DialogAchievements dialogAchievements;

        [SerializeField] private AlroVia.RoadTrip.Views.BonusMap bonusMapView;
        [SerializeField] private AlroVia.RoadTrip.Views.MiniGameCard miniGameCardPrefab;
        [SerializeField] private SceneLevelsCache sceneLevelsCache;
        [SerializeField] private SceneInfos sceneInfos;
        /// <summary>
        /// Each entry becomes one card, and the index CreateGroup passes to InstantiateMiniGameCard
        /// selects the entry.
        /// </summary>
        [SerializeField] [HideInInspector] private List<PuzzleLevelInfo> puzzleLevels = new System.Collections.Generic.List<AlroVia.RoadTrip.Game.PuzzleLevelInfo>();
        /// <summary>
        /// A card's icon is the sprite whose name contains the game mode's name, so at most one
        /// sprite may match each mode; SingleOrDefault throws on two matches.
        /// </summary>
        [SerializeField] private Sprite[] modeSprites;

        public void Start() {
            gameManager.Map = "bonusMap";

            // Prepares the cache that GetRandomSceneLevels reads when a card starts a mini-game.
            sceneLevelsCache.Setup();

            // Listeners are removed before being added, so each button ends up with exactly one
            // handler.
            bonusMapView.MainMenuButton.onClick.RemoveAllListeners();
            bonusMapView.MainMenuButton.onClick.AddListener(OnMainMenuButtonClicked);

            bonusMapView.HelpButton.onClick.RemoveAllListeners();
            bonusMapView.HelpButton.onClick.AddListener(ShowHelp);

            bonusMapView.SettingsButton.onClick.RemoveAllListeners();
            bonusMapView.SettingsButton.onClick.AddListener(ShowSettings);

            bonusMapView.AchievementsButton.onClick.RemoveAllListeners();
            bonusMapView.AchievementsButton.onClick.AddListener(OnAchievementsButtonClicked);

            bonusMapView.PrevButton.onClick.RemoveAllListeners();
            bonusMapView.PrevButton.onClick.AddListener(OnPrevButtonClicked);

            bonusMapView.NextButton.onClick.RemoveAllListeners();
            bonusMapView.NextButton.onClick.AddListener(OnNextButtonClicked);

            bonusMapView.SetupGroups(puzzleLevels.Count);
            bonusMapView.ShowGroupCount(playerProgress.BonusMapGroup);

            // This must run before ShowMap, because with isButtonUpdate false it always creates
            // the cardSequence that ShowMap plays.
            UpdateMapLayout();

            bonusMapView.ShowTotalScore(playerProgress.TotalBonusScore);

            // Input stays off until ShowMap has finished.
            bonusMapView.IsInteractable = false;

            StartCoroutine(ShowMap());
        }

        /// <summary>
        /// The intro and the card tweens run in parallel. The coroutine waits for the intro, then
        /// for the cards if they are still running. Only after that does it refresh completion
        /// marks and enable input.
        /// </summary>
        IEnumerator ShowMap() {
            var animInSequence = bonusMapView.SetupAnimIn();
            animInSequence.Play();
            cardSequence.Play();
            yield return animInSequence.WaitForCompletion();

            // The second wait is skipped when the sequence is no longer active, for example
            // because it finished during the intro.
            if (cardSequence.IsActive()) {
                yield return cardSequence.WaitForCompletion();
            }

            UpdateMap();
            bonusMapView.IsInteractable = true;
        }

        /// <summary>
        /// The view receives the current group index before it changes. The callback then
        /// increments it, hides the old cards and rebuilds with isButtonUpdate true, so a group
        /// built earlier is reused instead of recreated.
        /// </summary>
        void OnNextButtonClicked() {
            bonusMapView.IsInteractable = false;
            
            bonusMapView.ShowNextGroup(playerProgress.BonusMapGroup, () => {
                bonusMapView.IsInteractable = true;
                // The saved group changes only after the view transition completes, so the
                // transition never sees the new index.
                playerProgress.BonusMapGroup++;
                HideCards();
                UpdateMapLayout(true);
                UpdateMap();
                bonusMapView.ShowGroupCount(playerProgress.BonusMapGroup);
            });
        }

        /// <summary>
        /// Mirrors OnNextButtonClicked, stepping the group index down by one.
        /// </summary>
        void OnPrevButtonClicked() {
            bonusMapView.IsInteractable = false;

            bonusMapView.ShowPrevGroup(playerProgress.BonusMapGroup, () => {
                bonusMapView.IsInteractable = true;
                playerProgress.BonusMapGroup--;
                HideCards();
                UpdateMapLayout(true);
                UpdateMap();
                bonusMapView.ShowGroupCount(playerProgress.BonusMapGroup);
            });
        }

        /// <summary>
        /// Must run before UpdateMapLayout clears miniGameCards, or the old group's cards would
        /// stay visible with no reference left to hide them.
        /// </summary>
        void HideCards() {
            foreach (var miniGameCard in miniGameCards) {
                miniGameCard.Hide();
            }
        }

        /// <summary>
        /// The progress total counts played levels across every group, but completion marks are
        /// refreshed only on the shown cards. With 12 levels of which 5 are played, the bar gets
        /// (5, 12).
        /// </summary>
        void UpdateMap() {
            // Update what puzzles have been complete
            var total = 0;
            var totalLength = puzzleLevels.Count;
            foreach (var puzzleLevelInfo in puzzleLevels) {
                var hasBeenPlayed = playerProgress.GetHasBonusMiniGameBeenPlayed(puzzleLevelInfo.ResourcePath);
                if (hasBeenPlayed == true) {
                    total++;
                }
            }
            
            // Update the cards
            foreach (var miniGameCard in miniGameCards) {
                var hasBeenPlayed = playerProgress.GetHasBonusMiniGameBeenPlayed(miniGameCard.ResourcePath);
                miniGameCard.ShowCompleted(hasBeenPlayed, true);
            }
            
            bonusMapView.ShowTotalLevelsProgress(total, totalLength, true);
            bonusMapView.ShowTotalScore(playerProgress.TotalBonusScore);
        }

        /// <summary>
        /// Kill(false) stops the sequence without jumping it to its end, so no tween keeps running
        /// after the controller is gone.
        /// </summary>
        private void OnDestroy() {
            if (cardSequence?.active == true) {
                cardSequence.Kill(false);
            }

            cardSequence = null;
        }

        /// <summary>
        /// Rebuilds miniGameCards for the saved group. If this is a button update and the view
        /// already has that group, each child goes to RestoreMiniGameCard. Otherwise a new sequence
        /// is started and CreateGroup makes cards through InstantiateMiniGameCard. The Prev and
        /// Next buttons are updated either way.
        /// </summary>
        void UpdateMapLayout(bool isButtonUpdate = false) {
            miniGameCards.Clear();

            if (isButtonUpdate && bonusMapView.GetHasGroup(playerProgress.BonusMapGroup)) {
                bonusMapView.ShowGroup(playerProgress.BonusMapGroup, RestoreMiniGameCard);
            }
            else {
                // The previous sequence is killed before being replaced, so only one card sequence
                // exists at a time.
                if (cardSequence?.active == true) {
                    cardSequence.Kill(false);
                }
                
                cardSequence = DOTween.Sequence();
                cardSequence.SetEase(Ease.OutBack);

                bonusMapView.CreateGroup(playerProgress.BonusMapGroup, InstantiateMiniGameCard);
            }

            bonusMapView.UpdateGroupButtons(playerProgress.BonusMapGroup);
        }

        /// <summary>
        /// Reuses a card the view already holds. It shows the card's played state without
        /// animation, scales it in after a random delay of up to 0.5 s and adds it to
        /// miniGameCards. These tweens are not added to cardSequence, and children without a
        /// MiniGameCard are skipped.
        /// </summary>
        void RestoreMiniGameCard(Transform child) {
            var miniGameCard = child.GetComponent<AlroVia.RoadTrip.Views.MiniGameCard>();
            if (miniGameCard != null) {
                var hasBeenPlayed = playerProgress.GetHasBonusMiniGameBeenPlayed(miniGameCard.ResourcePath);
                miniGameCard.ShowCompleted(hasBeenPlayed, false);
                miniGameCard.ScaleIn().SetDelay(UnityEngine.Random.Range(0f, 0.5f));
                miniGameCards.Add(miniGameCard);    
            }
        }

        /// <summary>
        /// Creates the card for puzzleLevels[index] under parent through the DI container, so the
        /// card's injected fields are filled. It returns the card's RectTransform. It returns null
        /// when index is past the list (index 12 with 12 levels) or when no card component comes
        /// back.
        /// </summary>
        RectTransform InstantiateMiniGameCard(int index, Transform parent) {
            if (index >= puzzleLevels.Count) {
                return null;
            }

            var puzzleLevelInfo = puzzleLevels[index];
            var miniGameCard =
                container.InstantiatePrefabForComponent<AlroVia.RoadTrip.Views.MiniGameCard>(
                    miniGameCardPrefab, parent);
            if (miniGameCard != null) {
                var gameMode = puzzleLevelInfo.GameMode;
                var resourcePath = puzzleLevelInfo.ResourcePath;
                var stateSprite = modeSprites.SingleOrDefault(s => s.name.Contains(gameMode.name));
                var title = LocalizationManager.GetTranslation(gameMode.TextId);
                miniGameCard.Setup(gameMode.name, title, resourcePath, stateSprite);

                // Only in this case is the played state set here, without animation; in every case
                // UpdateMap sets it again with animation after the rebuild.
                if (gameManager.IsFromLaunch) {
                    var hasBeenPlayed = playerProgress.GetHasBonusMiniGameBeenPlayed(miniGameCard.ResourcePath);
                    miniGameCard.ShowCompleted(hasBeenPlayed, false);
                }

                var delay = UnityEngine.Random.Range(0f, 0.5f);
                var scaleIn = miniGameCard.ScaleIn().SetDelay(delay);
                // The cards scale in side by side, so the sequence lasts until the last one has
                // finished, e.g. 0.7 s for delays 0.2 and 0.4 with a 0.3 s scale-in.
                cardSequence.InsertCallback(delay + scaleIn.Duration(), () => { });

                miniGameCard.Button.onClick.RemoveAllListeners();
                // The lambda captures this call's puzzleLevelInfo, so each card loads its own
                // level.
                miniGameCard.Button.onClick.AddListener(() => {
                    OnMiniGameCardButtonClicked(puzzleLevelInfo);
                });

                miniGameCards.Add(miniGameCard);

                return miniGameCard.RectTransform;
            }

            return null;
        }

        /// <summary>
        /// Clears the UI selection and blocks input. A played level opens a confirmation dialog:
        /// Yes clears and saves the played flag, then loads the level; both answers turn input back
        /// on after close. A level that has not been played loads at once.
        /// </summary>
        void OnMiniGameCardButtonClicked(PuzzleLevelInfo puzzleLevelInfo) {
            EventSystem.current.SetSelectedGameObject(null);

            bonusMapView.IsInteractable = false;

            var gameMode = puzzleLevelInfo.GameMode;
            var resourcePath = puzzleLevelInfo.ResourcePath;
            log.Log($"gameMode {gameMode} resourcePath {resourcePath}");
            // Check if the game has been played or not
            if (playerProgress.GetHasBonusMiniGameBeenPlayed(resourcePath)) {
                var title = LocalizationManager.GetTranslation(gameMode.TextId);
                dialogConfirmation.Load();
                dialogConfirmation.SetTitle(title);
                dialogConfirmation.SetBody(LocalizationManager.GetTranslation("BONUS_MINIGAMES_REPLAY"));
                dialogConfirmation.OnAfterClose(dialog => {
                    bonusMapView.IsInteractable = true;
                    if (dialog.Result == DialogResult.Yes) {
                        // The played flag is cleared and written to the profile before the load
                        // starts.
                        playerProgress.ClearHasBonusMiniGameBeenPlayed(resourcePath);
                        playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                        LoadMiniGame(resourcePath, gameMode);
                    }
                });
                dialogConfirmation.Open();
            }
            else {
                LoadMiniGame(resourcePath, gameMode);
            }
        }
        
        /// <summary>
        /// Combines the picked level with a random scene. The scene's state name is upper-cased and
        /// prefixed to form a translation key, for example "Ohio" becomes "STATE_OHIO". Nothing
        /// happens when the cache has no levels for that scene.
        /// </summary>
        void LoadMiniGame(string resourcePath, GameMode gameMode) {
            var sceneLevels = GetRandomSceneLevels();
            if (sceneLevels != null) {
                var sceneText = LocalizationManager.GetTranslation("STATE_" + sceneLevels.StateName.ToUpper());
                transitionManager.TransitionState = TransitionManager.State.FromMap;
                gameManager.ResourcePath = resourcePath;
                gameManager.LoadGreetings(gameMode, sceneText, sceneLevels.Background, 
                    sceneLevels.MiniGameBackground, sceneLevels.StateSprite, sceneLevels.StampSprite);
            }
        }

        SceneLevels GetRandomSceneLevels() {
            var sceneInfoList = sceneInfos.GetAvailableSceneInfos(app.IsCollectorsEdition);
            // Random.Range with int bounds excludes the maximum, so the index is 0 to Count-1; at
            // least one available scene info is needed.
            var randomIndex = UnityEngine.Random.Range(0, sceneInfoList.Count);
            var sceneName = sceneInfoList[randomIndex].Name;

            return sceneLevelsCache.GetSceneLevels(sceneName);
        }

        /// <summary>
        /// Load must come first, because it clears callbacks left from an earlier use. The buttons
        /// hide before the dialog opens and come back before it closes, and input returns only
        /// after it has closed.
        /// </summary>
        void ShowHelp() {
            bonusMapView.IsInteractable = false;
            dialogHelp.Load();
            dialogHelp.ShowAll();
            dialogHelp.OnBeforeOpen(help => {
                bonusMapView.HideButtons();
            });
            dialogHelp.OnBeforeClose(help => {
                bonusMapView.ShowButtons();
            });
            dialogHelp.OnAfterClose(help => {
                bonusMapView.IsInteractable = true;
            });
            dialogHelp.Open();
        }

        /// <summary>
        /// Follows the same sequence as ShowHelp.
        /// </summary>
        void ShowSettings() {
            bonusMapView.IsInteractable = false;
            dialogSettings.Load();
            dialogSettings.OnBeforeOpen(dialog => {
                bonusMapView.HideButtons();
            });
            dialogSettings.OnBeforeClose(dialog => {
                bonusMapView.ShowButtons();
            });
            dialogSettings.OnAfterClose(dialog => {
                bonusMapView.IsInteractable = true;
            });
            dialogSettings.Open();
        }

        /// <summary>
        /// Fades the map out and loads the main menu. This map is unloaded in the load callback,
        /// under the same name Start stored in gameManager.Map.
        /// </summary>
        void OnMainMenuButtonClicked() {
            bonusMapView.IsInteractable = false;
            
            bonusMapView.FadeOut(() => {
                gameManager.LoadMainMenu(() => {
                    gameManager.UnloadMap("bonusMap");
                });
            });
        }

        /// <summary>
        /// Setup must follow Load, because it fills the view that Load creates.
        /// </summary>
        void OnAchievementsButtonClicked() {
            bonusMapView.IsInteractable = false;
            dialogAchievements.Load();
            dialogAchievements.Setup(achievementsManager.Achievements);
            dialogAchievements.OnBeforeOpen(dialog => {
                bonusMapView.HideButtons();
            });
            dialogAchievements.OnBeforeClose(dialog => {
                bonusMapView.ShowButtons();
            });
            dialogAchievements.OnAfterClose(dialog => {
                bonusMapView.IsInteractable = true;
            });
            dialogAchievements.Open();
        }
    }
}
