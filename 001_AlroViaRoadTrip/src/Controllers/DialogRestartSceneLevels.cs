/*
 * Shows how many special and bonus items the player has found in the current scene, read from
 * player progress when Setup runs, along with the scene name.
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
    
    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogRestartSceneLevels", fileName = "Assets/Resources/Dialogs/dialog_restart_scene_levels")]
    public class DialogRestartSceneLevels : DialogBase<DialogRestartSceneLevels, Views.DialogRestartSceneLevels> {
        [Inject] private Game.GameManager gameManager;

        protected override void Setup() {
            // Both counts are keyed by the scene name stored in player progress, so that name must
            // already refer to the scene being restarted.
            int specialItemsFound = playerProgress.GetSpecialItemCount(playerProgress.CurrentSceneName);
            int bonusItemsFound = playerProgress.GetBonusItemCount(playerProgress.CurrentSceneName);
            
            dialogView.ShowSpecialItems(specialItemsFound);
            dialogView.ShowBonusItems(bonusItemsFound);
        }

        public void SetSceneName(string localizedSceneName) {
            // Passes false where DialogSceneLevelsCompleted passes its isUnlimitedMode flag.
            dialogView.SetSceneName(localizedSceneName, false);
        }
    }
}
