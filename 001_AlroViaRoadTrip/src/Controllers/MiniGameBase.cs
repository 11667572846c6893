/*
 * Shared controller base for mini-games. A subclass calls Setup with its view and callbacks, which
 * wires the menu button, plays the view's intro once any scene transition has finished, and
 * registers achievement rules. During play the class tracks score and hints, and pauses gameplay
 * through the onPause callback while the menu, out-of-hints or completion dialogs are open,
 * restoring input when they close. On completion it adds the score to the running total, checks
 * achievements and shows the completion dialog and any badges. ReturnToMap then records progress
 * and hands off to the postcard scene with the transition state set.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using System;
    using System.ComponentModel;
    using JetBrains.Annotations;
    using Achievements;
    using Audio;
    using Core;
    using DG.Tweening;
    using Game;
    using I2.Loc;
    using UnityEngine;
    using Player;
    using Views;
    using Zenject;

    public abstract class MiniGameBase : ControllerBase
    {
        /// <summary>
        /// Set by Setup; every method that uses viewBase or onPauseAction relies on Setup having
        /// run first.
        /// </summary>
        private Views.MiniGameBase viewBase;
        /// <summary>
        /// Called with false to pause the subclass's gameplay when a dialog opens and with true to
        /// resume it when the dialog closes.
        /// </summary>
        private Action<bool> onPauseAction;
        protected string sceneName;
        /// <summary>
        /// Points earned in the current attempt; they are added to the saved total only in
        /// ShowMiniGameCompleteDialog.
        /// </summary>
        protected int score;
        protected float lastTimeClicked;
        protected bool isHintUsed;
        /// <summary>
        /// Hints used in this attempt, counted on top of the saved per-level count when enforcing
        /// one-per-level mode.
        /// </summary>
        protected int hintCount;

        [InjectOptional] protected DebugCheats debugCheats;
        [Inject] private MusicPlayer musicPlayer;
        [Inject] protected Core.Config config;
        [InjectOptional] protected ScoreFloatManager scoreFloatManager;
        [InjectOptional] protected DialogMiniGameComplete dialogMiniGameComplete;
        [InjectOptional] protected DialogHelp dialogHelp;
        [Inject] private DialogMenu dialogMenu;
        [Inject] private DialogConfirmation dialogConfirmation;
        [Inject] protected DialogNotification dialogNotification;
        [Inject] private BadgeAchievementUnlocked badgeAchievementUnlocked;

        [SerializeField] protected bool skipDialogs;
        [SerializeField, Range(0, 60)] protected float hintTimer;
        [SerializeField, Range(0, 10)] protected float speedBonusTime;
        [SerializeField] protected int speedBonus;
        [SerializeField] protected string sceneSpriteName;

        protected abstract void OnFadeInComplete();

        protected bool IsCompleted { get; set; }
        protected readonly System.Random random = new System.Random();

        protected void Setup(Views.MiniGameBase miniGameView, Action onFadeInComplete, Action<bool> onPause)
        {
            // Cached so hint counting and progress saving use the scene that was current when the
            // mini-game started.
            sceneName = playerProgress.CurrentSceneName;

            viewBase = miniGameView;
            onPauseAction = onPause;
            if (gameManager != null)
            {
                // Cleared so a skip from an earlier puzzle does not carry over into this one.
                gameManager.IsPuzzleSkipped = false;
            }

            ResetHints();

            // Removing listeners before adding means repeated Setup calls leave a single click
            // handler.
            miniGameView.MenuButton.onClick.RemoveAllListeners();
            miniGameView.MenuButton.onClick.AddListener(OnMenuButtonClicked);
            miniGameView.IsInteractable = false;
            Sequence sequence = miniGameView.SetupAnimIn(onFadeInComplete);
            // With no transition running, the intro starts at once; otherwise the completion
            // callback below starts it when the transition ends.
            if (transitionManager.TransitionState == TransitionManager.State.None)
            {
                miniGameView.StartAnimIn(sequence);
            }

            transitionManager.OnTransitionComplete = () =>
            {
                // The callback clears itself before starting the intro, so it fires at most once
                // per assignment.
                transitionManager.OnTransitionComplete = null;
                miniGameView.StartAnimIn(sequence);
            };

            // Hands this instance to the achievements manager; the Achievement-tagged methods at
            // the end of the class are the shared checks.
            achievementsManager.AddRules(this);
        }

        protected void AddScoreCheats()
        {
            // Cheat keys exist only when a DebugCheats instance was injected; Alpha1 to Alpha4 add
            // 1 to 1000, and Shift with the same keys adds 10000 to 10000000.
            if (debugCheats == null) return;
            //Add 1
            debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha1, () => IncrementScore(1));
            //Add 10
            debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha2, () => IncrementScore(10));
            //Add 100
            debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha3, () => IncrementScore(100));
            //Add 1000
            debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha4, () => IncrementScore(1000));
            //Add 10000
            debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha1, () => IncrementScore(10000));
            //Add 100000
            debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha2, () => IncrementScore(100000));
            //Add 1000000
            debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha3, () => IncrementScore(1000000));
            //Add 10000000
            debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha4, () => IncrementScore(10000000));
        }

        private void IncrementScore(int incr)
        {
            // No limit is applied, and the view shows the new score immediately.
            score += incr;
            viewBase.ShowScore(score);
        }

        protected void ResetHints()
        {
            hintCount = 0;
            isHintUsed = false;
        }

        /// <summary>
        /// In one-per-level mode, once a hint has been used on this level, this returns false
        /// whatever isHintAvailable says; otherwise it returns isHintAvailable unchanged.
        /// </summary>
        protected bool ShowOutOfHints(bool isHintAvailable = true)
        {
            if (playerSettings.CurrentHintMode == PlayerSettings.HintMode.OnePerLevel && GetHintCountForLevel() > 0)
            {
                int count = playerProgress.GetDialogOpenedCount("dialog_outofhints");

                // Stored counts 0, 1 and 2 show the dialog and save 1, 2 and 3; from the fourth
                // request on, the dialog is skipped but false is still returned.
                if (count < 3)
                {
                    playerProgress.SetDialogOpenedCount("dialog_outofhints", count + 1);
                    playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                    // Pause gameplay, block input and pause the view; the close handler undoes
                    // these steps in reverse order.
                    onPauseAction.Invoke(false);
                    viewBase.IsInteractable = false;
                    viewBase.OnPause(true);

                    dialogNotification.Load();
                    dialogNotification.SetTitle(LocalizationManager.GetTranslation("OUT_OF_HINTS_TITLE"))
                        .SetBody(LocalizationManager.GetTranslation("OUT_OF_HINTS"));
                    dialogNotification.OnAfterClose(notification =>
                    {
                        viewBase.OnPause(false);
                        viewBase.IsInteractable = true;
                        onPauseAction.Invoke(true);
                    });
                    dialogNotification.Open();
                }
                return false;
            }
            else
            {
                return isHintAvailable;
            }
        }

        /// <summary>
        /// Applies the same rules as ShowOutOfHints without any dialog: None mode allows no hints,
        /// and one-per-level mode allows none after the first on a level.
        /// </summary>
        protected bool GetCanUseHint(bool isHintAvailable = true)
        {
            if (playerSettings.CurrentHintMode == PlayerSettings.HintMode.None)
            {
                return false;
            }
            if ((playerSettings.CurrentHintMode == PlayerSettings.HintMode.OnePerLevel) && (GetHintCountForLevel() > 0))
            {
                return false;
            }
            return isHintAvailable;
        }

        /// <summary>
        /// Saved count for this scene and level plus the unsaved hints from this attempt; for
        /// example, 0 saved and 1 used gives 1, which blocks further hints in one-per-level mode.
        /// An empty scene name gives 0, so nothing is blocked.
        /// </summary>
        private int GetHintCountForLevel()
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return 0;
            }
            return playerProgress.GetHintCountForLevel(sceneName, gameManager.CurrentLevelIndex) + hintCount;
        }

        /// <summary>
        /// Both menu exits leave the scene, while simply closing the menu resumes play.
        /// </summary>
        private void OnMenuButtonClicked()
        {
            onPauseAction.Invoke(false);
            viewBase.IsInteractable = false;
            viewBase.OnPause(true);

            dialogMenu.Load();
            dialogMenu.SetOnReturnToMap((isSkipped) => ReturnToMap(isSkipped, false))
                .SetOnReturnToMainMenu(ReturnToMainMenu);
            dialogMenu.OnAfterClose(options =>
            {
                viewBase.OnPause(false);
                viewBase.IsInteractable = true;
                onPauseAction.Invoke(true);
            });
            dialogMenu.Open();
        }

        /// <summary>
        /// Bonus maps only mark the mini-game as played, and only on completion; regular levels
        /// record progress when skipped or completed, and quitting without either records nothing.
        /// Every path then clears the pending transition callback, sets the state the postcard
        /// scene reads, and loads the postcard.
        /// </summary>
        protected void ReturnToMap(bool isSkipped, bool isCompleted)
        {
            gameManager.IsPuzzleSkipped = isSkipped;
            if (gameManager.IsBonusMap)
            {
                if (isCompleted)
                {
                    playerProgress.SetHasBonusMiniGameBeenPlayed(gameManager.ResourcePath);
                    playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
                }
            }
            else if (isSkipped || isCompleted)
            {
                string gameMode = gameManager.CurrentSceneLevelInfo.GameMode.name;
                bool isCollectorsEdition = gameManager.CurrentSceneLevelInfo.IsCollectorsEdition;
                bool isUnlimitedMode = gameManager.IsUnlimitedMode;
                int levelIndex = gameManager.CurrentLevelIndex;
                playerProgress.OnGameModeComplete(sceneName, gameMode, levelIndex, playerProfiles.GetPlayerProfileDataPath(), 0, score, hintCount, isUnlimitedMode, isCollectorsEdition, isSkipped);
            }
            // Cleared so that when the postcard finishes loading, it does not restart this
            // mini-game's intro.
            transitionManager.OnTransitionComplete = null;
            transitionManager.TransitionState = TransitionManager.State.ReturnToMap;
            gameManager.LoadPostcard();
        }

        /// <summary>
        /// Unlike ReturnToMap, only a skip on a regular level records progress here, because this
        /// path has no completed case.
        /// </summary>
        private void ReturnToMainMenu(bool isSkipped)
        {
            gameManager.IsPuzzleSkipped = isSkipped;
            if (!gameManager.IsBonusMap)
            {
                if (isSkipped)
                {
                    string gameMode = gameManager.CurrentSceneLevelInfo.GameMode.name;
                    bool isCollectorsEdition = gameManager.CurrentSceneLevelInfo.IsCollectorsEdition;
                    bool isUnlimitedMode = gameManager.IsUnlimitedMode;
                    int levelIndex = gameManager.CurrentLevelIndex;
                    playerProgress.OnGameModeComplete(sceneName, gameMode, levelIndex, playerProfiles.GetPlayerProfileDataPath(), 0, score, hintCount, isUnlimitedMode, isCollectorsEdition, isSkipped);
                }
            }

            transitionManager.OnTransitionComplete = null;
            transitionManager.TransitionState = TransitionManager.State.ReturnToMainMenu;
            gameManager.LoadPostcard();
        }

        /// <summary>
        /// True only until this help has been opened once for the profile; subclasses may override
        /// it.
        /// </summary>
        protected virtual bool GetCanShowHelpDialog(string helpId)
        {
            return playerProgress.GetHelpOpenedCount(helpId) == 0;
        }

        protected void ShowMiniGameCompleteDialog()
        {
            onPauseAction.Invoke(false);
            viewBase.IsInteractable = false;

            // Bonus maps have no per-level record, so previousScore is -1 there; otherwise it is
            // the level's stored score from before this attempt is recorded.
            var playerProgressLevel = gameManager.IsBonusMap ? null : playerProgress.GetPlayerLevelProgress(sceneName, gameManager.CurrentLevelIndex);
            int previousScore = playerProgressLevel == null ? -1 : playerProgressLevel.Score;
            if (gameManager.IsBonusMap)
            {
                playerProgress.TotalBonusScore += score;
            }
            else
            {
                playerProgress.TotalScore += score;
            }
            // Shows the running total for the map type; for example, a total of 900000 plus a
            // score of 150000 shows 1050000 and satisfies CheckScoreOver1Million.
            int gameScore = gameManager.IsBonusMap ? playerProgress.TotalBonusScore : playerProgress.TotalScore;

            //Check to see if there are achievements to unlock after completing level
            achievementsManager.CheckAchievementRules();
            achievementsManager.SetAchievements();

            dialogMiniGameComplete.Load();
            dialogMiniGameComplete.Setup(previousScore, score, gameScore);

            // Closing the dialog counts as completing the level and returns to the map.
            dialogMiniGameComplete.OnAfterClose((_) => ReturnToMap(false, true));
            dialogMiniGameComplete.Open();

            achievementsManager.ShowBadges(ShowBadge);
        }

        protected Sprite GetSprite()
        {
            return gameManager.CurrentMiniGameBackground;
        }
        /// <summary>
        /// Shows queued badges one at a time, because each badge's close handler calls back with
        /// the same queue until it is empty. A call made while a badge is open does nothing, and a
        /// null entry ends the chain.
        /// </summary>
        private void ShowBadge(System.Collections.Generic.Queue<Achievement> achievements)
        {
            if(!badgeAchievementUnlocked.IsOpen && achievements.Count > 0){
                Achievement achievement = achievements.Dequeue();
                if(achievement != null){
                    badgeAchievementUnlocked.Load();
                    badgeAchievementUnlocked.Setup(achievement);
                    badgeAchievementUnlocked.OnAfterClose((badge) => ShowBadge(achievements));
                    badgeAchievementUnlocked.Open();
                }
            }
        }

        #region Shared Achievements

        [JetBrains.Annotations.UsedImplicitly]
        [Achievement("score_over_1million", Description = "ACHIEVEMENT_DESC_SCORE_OVER_1MILLION", Unlocked = "ACHIEVEMENT_UNLOCKED_SCORE_OVER_1MILLION", Icon = "1million")]
        public bool CheckScoreOver1Million()
        {
            // Only the regular total counts here; score from bonus maps goes to TotalBonusScore.
            return playerProgress.TotalScore >= 1000000;
        }

        [JetBrains.Annotations.UsedImplicitly]
        [Achievement("score_over_5million", Description = "ACHIEVEMENT_DESC_SCORE_OVER_5MILLION", Unlocked = "ACHIEVEMENT_UNLOCKED_SCORE_OVER_5MILLION", Icon = "5million")]
        public bool CheckScoreOver5Million()
        {
            return playerProgress.TotalScore >= 5000000;
        }

        [JetBrains.Annotations.UsedImplicitly]
        [Achievement("score_over_10million", Description = "ACHIEVEMENT_DESC_SCORE_OVER_10MILLION", Unlocked = "ACHIEVEMENT_UNLOCKED_SCORE_OVER_10MILLION", Icon = "10million")]
        public bool CheckScoreOver10Million()
        {
            return playerProgress.TotalScore >= 10000000;
        }

        #endregion

    }
}
