/*
 * Asks whether to skip or return, and exposes the choice through Result after the dialog closes.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    [CreateAssetMenu(
        fileName = "Assets/Resources/Dialogs/dialog_skip",
        menuName = "RoadTripUSA/Dialogs/DialogSkip")]
    public class DialogSkip : DialogBase<DialogSkip, Views.DialogSkip>
    {
        public enum SkipResult
        {
            Skip, Return, Resume
        }
        
        public SkipResult Result { get; private set; }

        protected override void Setup()
        {
            // Reset on every Setup, so any close that does not go through Skip or Return reports
            // Resume.
            Result = SkipResult.Resume;
            
            dialogView.SkipButton.onClick.RemoveAllListeners();
            dialogView.SkipButton.onClick.AddListener(() =>
            {
                Result = SkipResult.Skip;
                dialogView.Close();
            });

            dialogView.ReturnButton.onClick.RemoveAllListeners();
            dialogView.ReturnButton.onClick.AddListener(() =>
            {
                Result = SkipResult.Return;
                dialogView.Close();
            });
        }

        /// <summary>
        /// Returns this, so setting the title can be chained with the other dialog calls.
        /// </summary>
        public DialogSkip SetTitle(string title)
        {
            dialogView.Title.text = title;
            return this;
        }
    }
}
