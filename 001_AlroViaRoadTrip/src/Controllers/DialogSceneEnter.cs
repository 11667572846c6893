/*
 * Configures the dialog shown before entering a scene: location, thumbnail, game mode text, level
 * progress, item counters, and the action the play button runs. Each Setup or Set method writes to
 * the view and returns this, so the caller can chain them. Item counts are compared with the game
 * manager's per-scene maximums to decide whether to show the all-found state.
 */
using System;
using I2.Loc;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
    
    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogSceneEnter", fileName = "Assets/Resources/Dialogs/dialog_scene_enter")]
    public class DialogSceneEnter : DialogBase<DialogSceneEnter, Views.DialogSceneEnter> {
        private Action onPlay;
        
        [Inject] Game.GameManager gameManager;
        
        protected override void Setup() {
            // Clearing first keeps one play handler even if Setup runs more than once.
            dialogView.PlayButton.onClick.RemoveAllListeners();
            dialogView.PlayButton.onClick.AddListener(OnPlayButtonClicked);
        }
    
        /// <summary>
        /// This controller does not close the dialog on play; with no action set, the press does
        /// nothing.
        /// </summary>
        private void OnPlayButtonClicked() {
            onPlay?.Invoke();
        }
        
        public DialogSceneEnter SetupPlayButton(Action onPlayAction) {
            onPlay = onPlayAction;
            return this;
        }
        
        public DialogSceneEnter SetupItems(bool isEnabled) {
            dialogView.SetupItems(isEnabled);
            return this;
        }

        public DialogSceneEnter SetupLevelProgress(int count, int total) {
            dialogView.SetupLevelProgress(count, total);
            return this;
        }

        public DialogSceneEnter SetGameMode(Game.GameMode gameMode, bool isCollectorsEdition) {
            dialogView.CollectorsEdition.gameObject.SetActive(isCollectorsEdition);
            dialogView.Mode.text = LocalizationManager.GetTranslation(gameMode.TextId);
            // The description key is built from the mode's text id, e.g. id MODE gives
            // HELP_MODE_DESC, so each mode needs a matching localization entry.
            dialogView.ModeDescription.text = LocalizationManager.GetTranslation("HELP_" + gameMode.TextId + "_DESC");
            return this;
        }
        
        public DialogSceneEnter SetLocation(string localizedLocation, string localizedState, Sprite thumbSprite) {
            dialogView.SceneThumbnail.sprite = thumbSprite;
            dialogView.Location.text = localizedLocation;
            dialogView.State.text = localizedState;
            return this;
        }

        public DialogSceneEnter SetupSpecialItems(int numFound, bool isEnabled) {
            // All-found is exact equality, e.g. a maximum of 3 with 3 found gives true and 2 found
            // gives false; a count above the maximum also gives false.
            dialogView.SetupSpecialItems(numFound == gameManager.MaxSpecialItemsInScene, isEnabled);
            dialogView.ShowSpecialItems(numFound);
            return this;
        }

        public DialogSceneEnter SetupBonusItems(int numFound, bool isEnabled) {
            // Same exact-equality check as the special items, against the per-scene bonus maximum.
            dialogView.SetupBonusItem(numFound == gameManager.MaxBonusItemsInScene, isEnabled);
            dialogView.ShowBonusItems(numFound);
            return this;
        }
    }
}
