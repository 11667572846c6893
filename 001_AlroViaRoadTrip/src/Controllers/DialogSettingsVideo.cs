/*
 * Shows the quality-level and fullscreen options and applies whichever ones changed. Setup reads
 * the quality names and the current level from Unity's QualitySettings, and logs them together
 * with the current resolution. Apply compares each choice with the live state and acts only on
 * differences. When fullscreen changes, closing waits for app.ChangeScreen to finish.
 */
using System.Linq;
using AlroVia.RoadTrip.Controllers;
using AlroVia.RoadTrip.Core;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers
{
    [CreateAssetMenu(
        fileName = "Assets/Resources/Dialogs/dialog_settings_video",
        menuName = "RoadTripUSA/Dialogs/DialogSettingsVideo")]
    public class DialogSettingsVideo : DialogBase<DialogSettingsVideo, Views.DialogSettingsVideo>
    {
        private static readonly ILogger log = Debug.unityLogger;
        [Inject] private App app;

        protected override void Setup()
        {
            // The names list follows the quality-level indices, so the current level indexes
            // straight into it.
            var names = QualitySettings.names.ToList();
            var qualityLevel = QualitySettings.GetQualityLevel();

            var r = Screen.currentResolution;
            log.LogFormat(LogType.Warning, "current resolution {0} x {1} @ {2} is fullscreen {3}", r.width, r.height, r.refreshRate, Screen.fullScreen);
            log.LogFormat(LogType.Warning, "quality level {0} {1}", qualityLevel, names[qualityLevel]);

            dialogView.SetupQualitySettings(names, qualityLevel);
            
            dialogView.EnableFullScreen.isOn = Screen.fullScreen;
            // The fullscreen toggle is offered only on non-mobile platforms.
            dialogView.EnableFullScreen.gameObject.SetActive(!Application.isMobilePlatform);


            dialogView.ApplyButton.onClick.RemoveAllListeners();
            dialogView.ApplyButton.onClick.AddListener(OnApplyButtonClicked);

            dialogView.CancelButton.onClick.RemoveAllListeners();
            dialogView.CancelButton.onClick.AddListener(OnCancelButtonClicked);
        }

        private void OnCancelButtonClicked()
        {
            dialogView.Close();
        }

        private void OnApplyButtonClicked()
        {
            var quality = dialogView.GetSelectedQuality();
            // Settings are saved only when the level differs; if both quality and fullscreen
            // change, Save runs twice.
            if (quality != QualitySettings.GetQualityLevel())
            {
                QualitySettings.SetQualityLevel(quality);
                playerSettings.GraphicsQuality = quality;
                playerSettings.Save(playerProfiles.GetPlayerProfileDataPath());
                log.LogFormat(LogType.Warning, "new quality settings {0}", QualitySettings.names[playerSettings.GraphicsQuality]);
            }

            var isFullScreen = dialogView.EnableFullScreen.isOn;
            if (isFullScreen != Screen.fullScreen)
            {
                playerSettings.IsFullScreen = isFullScreen;
                playerSettings.Save(playerProfiles.GetPlayerProfileDataPath());
                // Closing is deferred to the ChangeScreen callback, so the dialog stays open until
                // the screen change reports that it is done.
                app.ChangeScreen(playerSettings.IsFullScreen, () => { dialogView.Close(); });
            }
            else
            {
                dialogView.Close();
            }
        }
    }
}
