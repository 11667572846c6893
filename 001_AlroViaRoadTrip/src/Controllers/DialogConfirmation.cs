/*
 * Yes/No dialog. Setup, which Open runs, rebinds both buttons so each one sets Result and closes
 * the view. Callers read Result in their after-close callback, as BonusMap does.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using AlroVia.RoadTrip.Views;
    using TMPro;
    using UnityEngine;

    [CreateAssetMenuAttribute(menuName = "RoadTripUSA/Dialogs/DialogConfirmation", fileName = "Assets/Resources/Dialogs/dialog_confirmation")]
    public class DialogConfirmation : DialogBase<DialogConfirmation, Views.DialogConfirmation>
    {
        /// <summary>
        /// Open does not reset it, so it keeps the last answer until a button is pressed.
        /// </summary>
        public DialogResult Result { get; set; }
        
        protected override void Setup() {
            dialogView.NoButton.onClick.RemoveAllListeners();
            dialogView.NoButton.onClick.AddListener(() => {
                Result = DialogResult.No;
                dialogView.Close();
            });

            dialogView.YesButton.onClick.RemoveAllListeners();
            dialogView.YesButton.onClick.AddListener(() => {
                Result = DialogResult.Yes;
                dialogView.Close();
            });
        }

        /// <summary>
        /// Both setters write to the view, so they must follow Load.
        /// </summary>
        public DialogConfirmation SetBody(string body) {
            dialogView.Body.text = body;
            return this;
        }
        
        public DialogConfirmation SetTitle(string title) {
            dialogView.Title.text = title;
            return this;
        }
    }
}
