/*
 * Maps four view toggles to four difficulty levels: Tourist to Easy, Traveler to Relaxed, Explorer
 * to Timed and Adventurer to Hard. Setup switches on the toggle that matches the saved difficulty,
 * and any toggle change only plays a click sound. Apply closes the dialog, writes the chosen
 * difficulty and saves settings. Cancel closes without writing anything.
 */
using AlroVia.RoadTrip.Player;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    [CreateAssetMenu(
        fileName = "Assets/Resources/Dialogs/dialog_settings_difficulty",
        menuName = "RoadTripUSA/Dialogs/DialogSettingsDifficulty")]
    public class DialogSettingsDifficulty : DialogBase<DialogSettingsDifficulty, Views.DialogSettingsDifficulty>
    {
        protected override void Setup()
        {
            // Each toggle is on only if its level equals the current difficulty, so at most one
            // starts on.
            dialogView.TouristToggle.isOn = playerSettings.CurrentDifficulty == PlayerSettings.Difficulty.Easy;
            dialogView.TravelerToggle.isOn = playerSettings.CurrentDifficulty == PlayerSettings.Difficulty.Relaxed;
            dialogView.ExplorerToggle.isOn = playerSettings.CurrentDifficulty == PlayerSettings.Difficulty.Timed;
            dialogView.AdventurerToggle.isOn = playerSettings.CurrentDifficulty == PlayerSettings.Difficulty.Hard;

            dialogView.ApplyButton.onClick.RemoveAllListeners();
            dialogView.ApplyButton.onClick.AddListener(OnApplyButtonClicked);

            dialogView.CancelButton.onClick.RemoveAllListeners();
            dialogView.CancelButton.onClick.AddListener(dialogView.Close);

            dialogView.TouristToggle.onValueChanged.RemoveAllListeners();
            dialogView.TouristToggle.onValueChanged.AddListener(OnToggleValueChanged);
            dialogView.TravelerToggle.onValueChanged.RemoveAllListeners();
            dialogView.TravelerToggle.onValueChanged.AddListener(OnToggleValueChanged);
            dialogView.ExplorerToggle.onValueChanged.RemoveAllListeners();
            dialogView.ExplorerToggle.onValueChanged.AddListener(OnToggleValueChanged);
            dialogView.AdventurerToggle.onValueChanged.RemoveAllListeners();
            dialogView.AdventurerToggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        private void OnToggleValueChanged(bool isOn)
        {
            sfxPlayer.Play("click");
        }

        /// <summary>
        /// The toggles are checked in order and each match overwrites the one before, so the last
        /// toggle that is on wins; for example, Traveler and Adventurer both on gives Hard. With
        /// none on, the saved difficulty stays. Close is requested before the toggles are read.
        /// </summary>
        private void OnApplyButtonClicked()
        {
            dialogView.Close();
            if (dialogView.TouristToggle.isOn) playerSettings.CurrentDifficulty = PlayerSettings.Difficulty.Easy;
            if (dialogView.TravelerToggle.isOn) playerSettings.CurrentDifficulty = PlayerSettings.Difficulty.Relaxed;
            if (dialogView.ExplorerToggle.isOn) playerSettings.CurrentDifficulty = PlayerSettings.Difficulty.Timed;
            if (dialogView.AdventurerToggle.isOn) playerSettings.CurrentDifficulty = PlayerSettings.Difficulty.Hard;
            playerSettings.Save(playerProfiles.GetPlayerProfileDataPath());
        }
    }
}
