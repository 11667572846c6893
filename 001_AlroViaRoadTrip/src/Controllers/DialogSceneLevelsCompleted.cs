/*
 * Fills the dialog shown when a scene's levels are complete, passing the overall special and bonus
 * item totals, unlimited-mode scene progress and both unlock states to the view.
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {

    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogSceneLevelsCompleted", fileName = "Assets/Resources/Dialogs/dialog_scene_levels_completed")]
    public class DialogSceneLevelsCompleted : DialogBase<DialogSceneLevelsCompleted, Views.DialogSceneLevelsCompleted> {
        [Inject] private Game.GameManager gameManager;
        
        /// <summary>
        /// Empty: all values arrive through the Setup overload, which must be called separately.
        /// </summary>
        protected override void Setup() {
        }
        
        public void Setup(int unlimitedModeScenesCompleted, int totalScenes, bool isUnlimitedMode) {
            // Each unlock flag is true if either player progress or the game manager reports it
            // unlocked.
            dialogView.Setup(gameManager.MaxTotalSpecialItems, gameManager.MaxTotalBonusItems, unlimitedModeScenesCompleted, totalScenes, playerProgress.IsUnlimitedModeUnlocked || gameManager.GetIsUnlimitedModeUnlocked(), playerProgress.IsBonusMiniGamesUnlocked || gameManager.GetIsBonusGamesModeUnlocked(), isUnlimitedMode);
        }

        public void SetSceneName(string localizedSceneName, bool isUnlimitedMode) {
            dialogView.SetSceneName(localizedSceneName, isUnlimitedMode);
        }
    }
}
