/*
 * Fills the dialog shown once every bonus item is found: the overall bonus total, how many special
 * items are still left in this scene, and whether bonus mini-games are open.
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
    
    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogSceneAllBonusItemsFound", fileName = "Assets/Resources/Dialogs/dialog_scene_all_bonus_items_found")]
    public class DialogSceneAllBonusItemsFound : DialogBase<DialogSceneAllBonusItemsFound, Views.DialogSceneAllBonusItemsFound> {
        [Inject] private Game.GameManager gameManager;

        protected override void Setup() {
            int specialItemsFound = playerProgress.GetSpecialItemCount(playerProgress.CurrentSceneName);
            // Remaining specials are the scene maximum minus those found, e.g. 5 - 3 = 2; nothing
            // clamps the result at zero.
            int specialItemsLeft = gameManager.MaxSpecialItemsInScene - specialItemsFound;
            // Bonus games count as unlocked if either player progress or the game manager reports
            // them unlocked.
            dialogView.Setup(gameManager.MaxTotalBonusItems, specialItemsLeft, playerProgress.IsBonusMiniGamesUnlocked || gameManager.GetIsBonusGamesModeUnlocked());
        }

        public void SetSceneName(string localizedSceneName) {
            dialogView.SetSceneName(localizedSceneName, false);
        }
    }
}
