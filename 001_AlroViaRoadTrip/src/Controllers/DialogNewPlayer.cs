/*
 * Drives the dialog for creating or editing a player: Init fills the view and stores a callback,
 * Setup wires the buttons, and the apply handler checks the name before handing the avatar and
 * name back. The name is checked only when apply is pressed, so the view stays open until a
 * non-empty name is given. Init returns the same controller so it can be chained.
 */
using System;
using I2.Loc;
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers {
    
    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogNewPlayer", fileName = "Assets/Resources/Dialogs/dialog_new_player")]
    public class DialogNewPlayer : DialogBase<DialogNewPlayer, Views.DialogNewPlayer> {
    
        /// <summary>
        /// Callback stored by Init; it receives the avatar string first and the player name second.
        /// </summary>
        private Action<string, string> onCreateOrEdit;
    
        protected override void Setup () {
            // Clearing listeners before adding keeps a repeated Setup from stacking duplicate
            // apply or cancel handlers.
            dialogView.ApplyButton.onClick.RemoveAllListeners();
            dialogView.ApplyButton.onClick.AddListener(OnApplyButtonClicked);
        
            dialogView.CancelButton.onClick.RemoveAllListeners();
            dialogView.CancelButton.onClick.AddListener(dialogView.Close);
        
            dialogView.ShowMissingPlayerName(false);
        }
    
        private void OnApplyButtonClicked() {
            // Only null or empty counts as missing, so a name made only of spaces passes and is
            // handed on.
            if (string.IsNullOrEmpty(dialogView.PlayerName)) {
                dialogView.ShowMissingPlayerName(true);
                return;
            }

            onCreateOrEdit?.Invoke(dialogView.GetAvatar(), dialogView.PlayerName);
            dialogView.Close();
        }
    
        public DialogNewPlayer Init (bool isBrandNewPlayer, bool isEditing, string avatar, string playerName, Action<string, string> onCreateOrEditAction) {
            // With isBrandNewPlayer true the cancel button is made non-interactable, so cancel
            // cannot close the dialog.
            if (isBrandNewPlayer) {
                dialogView.CancelButton.interactable = false;
            }
            onCreateOrEdit = onCreateOrEditAction;
            dialogView.Title.text = LocalizationManager.GetTranslation(isEditing ? "PLAYER_EDIT_PLAYER" : "PLAYER_NEW_PLAYER");
            dialogView.PlayerName = playerName;
            dialogView.SetAvatar(avatar);

            return this;
        }
    }
}
