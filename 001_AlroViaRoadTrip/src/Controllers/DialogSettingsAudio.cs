/*
 * Lets the player adjust music and sound-effect volume and mute state, and previews each change
 * live. Moving a slider sets the matching player's volume through the dB conversion. Changing a
 * toggle calls MuteAudio at once with both mute states. Apply copies the view into player settings
 * and saves them. Cancel replays the stored settings onto the players to undo the preview, then
 * closes.
 */
using AlroVia.RoadTrip.Audio;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers
{
    [CreateAssetMenu(
        fileName = "Assets/Resources/Dialogs/dialog_settings_audio",
        menuName = "RoadTripUSA/Dialogs/DialogSettingsAudio")]
    public class DialogSettingsAudio : DialogBase<DialogSettingsAudio, Views.DialogSettingsAudio>
    {
        [Inject] private MusicPlayer musicPlayer;

        protected override void Setup()
        {
            dialogView.ApplyButton.onClick.RemoveAllListeners();
            dialogView.ApplyButton.onClick.AddListener(OnApplyButtonClicked);

            dialogView.CancelButton.onClick.RemoveAllListeners();
            dialogView.CancelButton.onClick.AddListener(OnCancelButtonClicked);

            // The slider values are set before this Setup rebinds their listeners.
            dialogView.MusicSlider.value = playerSettings.MusicVolume;
            dialogView.SfxSlider.value = playerSettings.SfxVolume;

            dialogView.MusicSlider.onValueChanged.RemoveAllListeners();
            dialogView.MusicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);

            dialogView.SfxSlider.onValueChanged.RemoveAllListeners();
            dialogView.SfxSlider.onValueChanged.AddListener(OnSfxVolumeChanged);

            // Only this dialog's own handlers are removed first, so reopening the same view keeps
            // one copy of each, and other listeners on the toggles stay.
            dialogView.MusicToggle.onValueChanged.RemoveListener(OnMusicMuteButtonValueChanged);
            dialogView.MusicToggle.onValueChanged.AddListener(OnMusicMuteButtonValueChanged);
            dialogView.SfxToggle.onValueChanged.RemoveListener(OnSfxMuteButtonValueChanged);
            dialogView.SfxToggle.onValueChanged.AddListener(OnSfxMuteButtonValueChanged);

            // The toggle handlers are already attached at this point, so a change of isOn calls
            // MuteAudio. When the music toggle fires, the sfx toggle still holds its previous
            // state until the next line sets it.
            dialogView.MusicToggle.isOn = playerSettings.IsMusicMuted;
            dialogView.SfxToggle.isOn = playerSettings.IsSfxMuted;
        }

        private void OnMusicMuteButtonValueChanged(bool isOn)
        {
            // Passes the other toggle's current state, so changing one mute setting does not
            // overwrite the other.
            playerProfiles.MuteAudio(isOn, dialogView.SfxToggle.isOn);
        }

        private void OnSfxMuteButtonValueChanged(bool isOn)
        {
            playerProfiles.MuteAudio(dialogView.MusicToggle.isOn, isOn);
        }

        private void OnSfxVolumeChanged(float volume)
        {
            // Null-guarded, so the preview is skipped when there is no sfx player.
            if (sfxPlayer != null) sfxPlayer.SetVolume(playerSettings.ConvertToDb(volume));
        }

        private void OnMusicVolumeChanged(float volume)
        {
            if (musicPlayer != null) musicPlayer.SetVolume(playerSettings.ConvertToDb(volume));
        }

        /// <summary>
        /// Restores from playerSettings, which only Apply writes, so every slider or toggle change
        /// made since opening is reverted.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            OnSfxVolumeChanged(playerSettings.SfxVolume);
            OnMusicVolumeChanged(playerSettings.MusicVolume);

            playerProfiles.MuteAudio(playerSettings.IsMusicMuted, playerSettings.IsSfxMuted);

            dialogView.Close();
        }

        private void OnApplyButtonClicked()
        {
            playerSettings.SfxVolume = dialogView.SfxSlider.value;
            playerSettings.MusicVolume = dialogView.MusicSlider.value;

            playerSettings.IsMusicMuted = dialogView.MusicToggle.isOn;
            playerSettings.IsSfxMuted = dialogView.SfxToggle.isOn;

            playerSettings.Save(playerProfiles.GetPlayerProfileDataPath());

            dialogView.Close();
        }
    }
}
