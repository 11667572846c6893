/*
 * Drives the main menu's visuals while leaving behaviour to other code, which reaches the buttons
 * through the properties and attaches its own handlers. Callers set each mode's progress and lock
 * state with the Setup methods, and can later play an unlock animation through the Unlock methods,
 * which hand back completion through a callback so steps can be chained. FadeOut and the bottom
 * strip's show and hide let the caller sequence screen transitions.
 */
using System;
using AlroVia.RoadTrip.UI;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Main menu: the player's name on the change-player button, the mode buttons (bonus mini
    /// games, unlimited mode and finale behind locks with counts), and the bottom button strip.
    /// </summary>
    public class MainMenu : UICanvasGroup
    {
        /// <summary>
        /// Assigned in the Unity Inspector; the properties and methods below read these references
        /// directly.
        /// </summary>
        [SerializeField] private UIButtonContainer playerButtonContainer;
        [SerializeField] private TextMeshProUGUI playerName;
        [SerializeField] private Image collectorsEdition;
        [SerializeField] private UIButtonContainer startButtonContainer;

        [Header("Locked modes")]
        [SerializeField] private ButtonLockUnlock bonusMiniGames;
        [SerializeField] private ButtonLockUnlock unlimitedMode;
        [SerializeField] private ButtonLockUnlock finale;

        [Header("Bottom")]
        [SerializeField] private UIButtonsSlideOut buttonsSlideOut;
        [SerializeField] private UIButtonContainer helpButtonContainer;
        [SerializeField] private UIButtonContainer highScoresButtonContainer;
        [SerializeField] private UIButtonContainer settingsButtonContainer;
        [SerializeField] private UIButtonContainer quitButtonContainer;

        public UIButtonContainer PlayerButtonContainer => playerButtonContainer;
        public TextMeshProUGUI PlayerName => playerName;

        /// <summary>
        /// Each button property returns the UIButton inside its container; for the three modes that
        /// container sits inside the ButtonLockUnlock wrapper.
        /// </summary>
        public UIButton StartButton => startButtonContainer.Button;
        public UIButton BonusMiniGamesButton => bonusMiniGames.ButtonContainer.Button;
        public UIButton UnlimitedModeButton => unlimitedMode.ButtonContainer.Button;
        public UIButton FinaleButton => finale.ButtonContainer.Button;
        public UIButton HelpButton => helpButtonContainer.Button;
        public UIButton HighScoresButton => highScoresButtonContainer.Button;
        public UIButton SettingsButton => settingsButtonContainer.Button;
        public UIButton QuitButton => quitButtonContainer.Button;

        public void ShowCollectorsEdition(bool isCollectorsEdition)
        {
            // Passing false hides the edition badge's GameObject.
            collectorsEdition.gameObject.SetActive(isCollectorsEdition);
        }

        /// <summary>
        /// Scales the change-player button, which carries the name, in again.
        /// </summary>
        public void ShowPlayerName()
        {
            playerButtonContainer.DoScaleIn();
        }

        public void FadeOut(Action onComplete)
        {
            // canvasGroup and duration are inherited from UICanvasGroup. The DOTween tween takes
            // the group's alpha to 0 over duration, and the ?.Invoke lets onComplete be null.
            canvasGroup.DOFade(0f, duration).OnComplete(() => onComplete?.Invoke());
        }

        public void HideButtons()
        {
            // Hide and Show both hand off to the slide-out strip that holds the help, high scores,
            // settings and quit buttons.
            buttonsSlideOut.Hide();
        }

        public void ShowButtons()
        {
            buttonsSlideOut.Show();
        }

        /// <summary>
        /// Each mode shows count out of total towards its unlock, and its lock while still locked.
        /// </summary>
        public void SetupUnlimitedMode(int count, int total, bool isUnlocked)
        {
            // For example, (3, 5, false) leaves the mode locked, showing 3 of 5, and (5, 5, true)
            // shows it unlocked.
            unlimitedMode.SetCounts(count, total);
            unlimitedMode.Unlock(isUnlocked);
        }

        public void SetupBonusMiniGames(int count, int total, bool isUnlocked)
        {
            // Follows the same pattern as unlimited mode, applied to the bonus mini games lock.
            bonusMiniGames.SetCounts(count, total);
            bonusMiniGames.Unlock(isUnlocked);
        }

        public void SetupFinale(int count, int total, bool isUnlocked)
        {
            // Follows the same pattern, applied to the finale lock.
            finale.SetCounts(count, total);
            finale.Unlock(isUnlocked);
        }

        /// <summary>
        /// Plays the unlock animation; onComplete runs when it ends.
        /// </summary>
        public void UnlockBonusPuzzles(Action onComplete)
        {
            // Acts on bonusMiniGames, the same lock that SetupBonusMiniGames sets, and forwards
            // onComplete to it.
            bonusMiniGames.Unlock(true, true, onComplete);
        }

        public void UnlockUnlimitedMode(Action onComplete)
        {
            // Matches UnlockBonusPuzzles, acting on the unlimited mode lock.
            unlimitedMode.Unlock(true, true, onComplete);
        }

        public void UnlockFinale(Action onComplete)
        {
            // Matches UnlockBonusPuzzles, acting on the finale lock.
            finale.Unlock(true, true, onComplete);
        }
    }
}
