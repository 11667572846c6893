/*
 * Dialog that shows a scene name inside a localized completion message.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    public class DialogAllFoundBase : Dialog
    {
        [SerializeField]
        private TextMeshProUGUI sceneName;

        public void SetSceneName(string localizedSceneName, bool isUnlimitedMode = false)
        {
            // The translated text is used as a format string, with the scene name filling {0};
            // unlimited mode picks a different term.
            this.sceneName.text = string.Format(LocalizationManager.GetTranslation(isUnlimitedMode ? "UNLIMITEDMODE_SCENELEVELS_COMPLETED" : "RESTARTSCENELEVELS_SCENENAME"), localizedSceneName);
        }
    }
}
