/*
 * Records which of three buttons the player pressed on a rate-us dialog. Setup clears and re-adds
 * one handler per button, and each handler stores its answer in Result and then closes the view,
 * so the answer is already set when closing starts.
 */
using AlroVia.GameKit;
using AlroVia.RoadTrip.UI;

namespace AlroVia.RoadTrip.Controllers {
    
    public class DialogRateUs : DialogBase<DialogRateUs, Views.DialogRateUs> {
        public enum RateUsResult {
            Yes,
            No,
            Later
        }

        /// <summary>
        /// Holds the last answer; before any button is pressed it is Yes, the enum's zero value.
        /// </summary>
        public RateUsResult Result { get; set; }

        protected override void Setup() {
            // Clearing listeners first keeps a repeated Setup from stacking handlers.
            dialogView.LaterButton.onClick.RemoveAllListeners();
            dialogView.LaterButton.onClick.AddListener(()=>
            {
                Result = RateUsResult.Later;
                dialogView.Close();
            });
            
            dialogView.NoButton.onClick.RemoveAllListeners();
            dialogView.NoButton.onClick.AddListener(()=>
            {
                Result = RateUsResult.No;
                dialogView.Close();
            });
            
            dialogView.YesButton.onClick.RemoveAllListeners();
            dialogView.YesButton.onClick.AddListener(()=>
            {
                Result = RateUsResult.Yes;
                dialogView.Close();
            });
        }
    }
}
