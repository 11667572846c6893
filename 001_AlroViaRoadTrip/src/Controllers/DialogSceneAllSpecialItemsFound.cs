/*
 * Fills the dialog shown once every special item is found: the overall special total, how many
 * bonus items are still left in this scene, and whether unlimited mode is open.
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
    
    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogSceneAllSpecialItemsFound", fileName = "Assets/Resources/Dialogs/dialog_scene_all_special_items_found")]
    public class DialogSceneAllSpecialItemsFound : DialogBase<DialogSceneAllSpecialItemsFound, Views.DialogSceneAllSpecialItemsFound> {
        [Inject] private Game.GameManager gameManager;

        protected override void Setup() {
            int bonusItemsFound = playerProgress.GetBonusItemCount(playerProgress.CurrentSceneName);
            // Remaining bonus items are the scene maximum minus those found, e.g. 4 - 1 = 3;
            // nothing clamps the result at zero.
            int bonusItemsLeft = gameManager.MaxBonusItemsInScene - bonusItemsFound;
            // Unlimited mode counts as unlocked if either player progress or the game manager
            // reports it unlocked.
            dialogView.Setup(gameManager.MaxTotalSpecialItems, bonusItemsLeft, playerProgress.IsUnlimitedModeUnlocked || gameManager.GetIsUnlimitedModeUnlocked());
        }

        public void SetSceneName(string localizedSceneName) {
            dialogView.SetSceneName(localizedSceneName, false);
        }
    }
}
