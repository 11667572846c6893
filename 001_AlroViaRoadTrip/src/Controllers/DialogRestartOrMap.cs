/*
 * Asks the player to choose between restarting and going to the map, with a settable title and
 * body. Setup binds each button to store its choice in Result and then close the view; the two
 * setters return this so they can be chained.
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers {
    
    [CreateAssetMenuAttribute(menuName = "RoadTripUSA/Dialogs/DialogRestartOrMap", fileName = "Assets/Resources/Dialogs/dialog_restart_or_map")]
    public class DialogRestartOrMap : DialogBase<DialogRestartOrMap, Views.DialogRestartOrMap> {
        public enum DialogResult {
            Restart,
            Map
        }

        /// <summary>
        /// Reads Restart, the enum's zero value, until one of the buttons sets it.
        /// </summary>
        public DialogResult Result { get; set; }
        
        protected override void Setup() {
            // Removing existing listeners before adding means calling Setup again leaves each
            // button with a single handler from this class.
            dialogView.RestartButton.onClick.RemoveAllListeners();
            dialogView.RestartButton.onClick.AddListener(()=>
            {
                Result = DialogResult.Restart;
                dialogView.Close();
            });
            
            dialogView.MapButton.onClick.RemoveAllListeners();
            dialogView.MapButton.onClick.AddListener(()=>
            {
                Result = DialogResult.Map;
                dialogView.Close();
            });
        }
        
        public DialogRestartOrMap SetBody(string body) {
            dialogView.Body.text = body;
            return this;
        }

        public DialogRestartOrMap SetTitle(string title) {
            dialogView.Title.text = title;
            return this;
        }
    }
}
