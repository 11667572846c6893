/*
 * Item-found dialog. Each Show* method hides all items and then shows one kind. IsOpen is set when
 * Open runs Setup and cleared in OnEnable.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using TMPro;
    using UnityEngine;

    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogFirstTimeItemFound", fileName = "Assets/Resources/Dialogs/dialog_first_time_item_found")]
    public class DialogFirstTimeItemFound : DialogBase<DialogFirstTimeItemFound, Views.DialogFirstTimeItemFound> {
        public bool IsOpen { get; set; }

        void OnEnable() {
            IsOpen = false;
        }

        protected override void Setup() {
            IsOpen = true;
        }

        public DialogFirstTimeItemFound SetBody(string body) {
            dialogView.Body.text = body;
            return this;
        }

        /// <summary>
        /// Hiding first leaves exactly one item kind visible after each Show* call.
        /// </summary>
        public DialogFirstTimeItemFound ShowSpecialItem() {
            dialogView.HideItems();
            dialogView.ShowSpecialItem();
            return this;
        }
        
        public DialogFirstTimeItemFound ShowBonusItem() {
            dialogView.HideItems();
            dialogView.ShowBonusItem();
            return this;
        }

        public DialogFirstTimeItemFound ShowHiddenItem(string id) {
            dialogView.HideItems();
            dialogView.ShowHiddenItem(id);
            return this;
        }
    }
}
