/*
 * Shows the language list and applies the chosen language. A one-shot BeforeOpen handler builds
 * the list from the saved language code. Apply sets the selected code on the localization manager
 * and in player settings, then saves.
 */
using I2.Loc;
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    [CreateAssetMenu(
        fileName = "Assets/Resources/Dialogs/dialog_settings_languages",
        menuName = "RoadTripUSA/Dialogs/DialogSettingsLanguages")]
    public class DialogSettingsLanguages : DialogBase<DialogSettingsLanguages, Views.DialogSettingsLanguages>
    {
        protected override void Setup()
        {
            dialogView.ApplyButton.onClick.RemoveAllListeners();
            dialogView.ApplyButton.onClick.AddListener(OnApplyButtonClicked);

            dialogView.CancelButton.onClick.RemoveAllListeners();
            dialogView.CancelButton.onClick.AddListener(dialogView.Close);

            // Removing before adding keeps a single subscription, even if Setup runs again before
            // the view opens.
            dialogView.BeforeOpenEvent -= OnBeforeOpen;
            dialogView.BeforeOpenEvent += OnBeforeOpen;
        }

        private void OnBeforeOpen(UICanvasGroup uiCanvasGroup)
        {
            // The handler unsubscribes itself, so it runs once per Setup.
            dialogView.BeforeOpenEvent -= OnBeforeOpen;

            var region = LocalizationManager.CurrentRegion;
            var regionCode = LocalizationManager.CurrentRegionCode;
            var languageCode = playerSettings.LanguageCode;
            Debug.LogFormat("region {0} regionCode {1} languageCode {2}", region, regionCode, languageCode);

            dialogView.SetupLanguages(languageCode);
        }

        private void OnApplyButtonClicked()
        {
            dialogView.Close();

            // The chained assignment gives both the localization manager and player settings the
            // same selected code.
            playerSettings.LanguageCode = LocalizationManager.CurrentLanguageCode = dialogView.GetSelectedLanguageCode();
            Debug.LogFormat("LocalizationManager.CurrentLanguageCode {0} playerSettings.LanguageCode {1}",
                LocalizationManager.CurrentLanguageCode, playerSettings.LanguageCode);

            playerSettings.Save(playerProfiles.GetPlayerProfileDataPath());
        }
    }
}
