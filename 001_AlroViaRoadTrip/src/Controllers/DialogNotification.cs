/*
 * Sets a notification dialog's title, body and button label; each setter writes straight to the
 * view and returns the same controller, so calls chain as SetTitle(t).SetBody(b).SetButton(l).
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers {
    
    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogNotification", fileName = "Assets/Resources/Dialogs/dialog_notification")]
    public class DialogNotification : DialogBase<DialogNotification, Views.DialogNotification> {
        
        /// <summary>
        /// Nothing to wire: this controller adds no button handlers of its own.
        /// </summary>
        protected override void Setup() {
        }

        public DialogNotification SetButton (string buttonText)
        {
            dialogView.Button.text = buttonText;
            return this;
        }
        
        public DialogNotification SetBody(string body) {
            dialogView.Body.text = body;
            return this;        
        }

        public DialogNotification SetTitle(string title) {
            dialogView.Title.text = title;
            return this;
        }

    }
}
