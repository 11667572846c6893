/*
 * Drives the main settings dialog. It fills the view from player settings and build info, wires
 * its buttons, and opens the language, audio, video and difficulty sub-dialogs as child dialogs.
 * Each sub-dialog handler runs the same sequence: lock this view, slide it out to the left, then
 * load and open the child. The view slides back in when the child starts closing and unlocks only
 * after the child has fully closed. Only the pinch-zoom toggle is committed here: Apply writes it
 * to player settings and saves to the profile path, while Cancel just closes.
 */
using DG.Tweening;
using AlroVia.RoadTrip.UI;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers
{
    [CreateAssetMenu(
        fileName = "Assets/Resources/Dialogs/dialog_settings",
        menuName = "RoadTripUSA/Dialogs/DialogSettings")]
    public class DialogSettings : DialogBase<DialogSettings, Views.DialogSettings>
    {
        /// <summary>
        /// Not serialized, so the build manifest is read on the first Setup and the result is
        /// reused on later openings of this dialog instance.
        /// </summary>
        private string buildInfo;
        /// <summary>
        /// Passed inverted to the view, so true hides the difficulty entry; the video flag below
        /// works the same way.
        /// </summary>
        [SerializeField] private bool hideDifficultySettings;

        [SerializeField] private bool hideVideoSettings;

        [Inject] private DialogSettingsAudio dialogSettingsAudio;
        /// <summary>
        /// Optional injections; the language, video and difficulty click handlers call Load on
        /// these fields.
        /// </summary>
        [InjectOptional] private DialogSettingsLanguages dialogSettingsLanguages;
        [InjectOptional] private DialogSettingsVideo dialogSettingsVideo;
        [InjectOptional] private DialogSettingsDifficulty dialogSettingsDifficulty;

        /// <summary>
        /// Runs on each opening of the dialog. Every button listener is cleared before it is added,
        /// so reopening the same view does not stack duplicate handlers.
        /// </summary>
        protected override void Setup()
        {
            if (string.IsNullOrEmpty(buildInfo))
            {
                buildInfo = new BuildManifest().GetInfo();
            }

            dialogView.Info.text = buildInfo;

            // The toggle is reset to the saved value, so a change left unapplied in an earlier
            // opening does not carry over.
            dialogView.EnablePinchZoom.isOn = playerSettings.IsPinchZoomEnabled;

            dialogView.ApplyButton.onClick.RemoveAllListeners();
            dialogView.ApplyButton.onClick.AddListener(OnApplyButtonClicked);

            dialogView.CancelButton.onClick.RemoveAllListeners();
            dialogView.CancelButton.onClick.AddListener(OnCancelButtonClicked);

            dialogView.LanguagesButton.onClick.RemoveAllListeners();
            dialogView.LanguagesButton.onClick.AddListener(OnLanguagesButtonClicked);

            dialogView.AudioButton.onClick.RemoveAllListeners();
            dialogView.AudioButton.onClick.AddListener(OnAudioButtonClicked);

            dialogView.VideoButton.onClick.RemoveAllListeners();
            dialogView.VideoButton.onClick.AddListener(OnVideoButtonClicked);

            dialogView.DifficultyButton.onClick.RemoveAllListeners();
            dialogView.DifficultyButton.onClick.AddListener(OnDifficultyButtonClicked);

            dialogView.ShowVideoSettings(!hideVideoSettings);
            dialogView.ShowDifficultySettings(!hideDifficultySettings);

            // The pinch-zoom toggle is shown only on mobile platforms; elsewhere it stays hidden,
            // but Apply still copies its state.
            dialogView.EnablePinchZoom.gameObject.SetActive(Application.isMobilePlatform);
        }

        /// <summary>
        /// Interaction is switched off before the slide, so a second click cannot open another
        /// child dialog during the animation.
        /// </summary>
        private void OnLanguagesButtonClicked()
        {
            dialogView.IsInteractable = false;
            dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.Out,
                direction: UIAnimator.MoveDirection.Left, ease: Ease.Linear);
            // Interaction is re-enabled only in OnAfterClose, once the child has finished closing,
            // so this view stays locked until then.
            dialogSettingsLanguages
                .Load()
                .OnBeforeClose(dialog =>
                {
                    // Slides back in with an overshooting ease while the child is still closing,
                    // so the two animations overlap.
                    dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.In,
                        direction: UIAnimator.MoveDirection.Left, ease: Ease.OutBack);
                })
                .OnAfterClose(dialog => { dialogView.IsInteractable = true; })
                .Open();
        }

        private void OnAudioButtonClicked()
        {
            dialogView.IsInteractable = false;
            dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.Out,
                direction: UIAnimator.MoveDirection.Left, ease: Ease.Linear);
            dialogSettingsAudio
                .Load()
                .OnBeforeClose(dialog =>
                {
                    dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.In,
                        direction: UIAnimator.MoveDirection.Left, ease: Ease.OutBack);
                })
                .OnAfterClose(dialog => { dialogView.IsInteractable = true; })
                .Open();
        }

        private void OnVideoButtonClicked()
        {
            dialogView.IsInteractable = false;
            dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.Out,
                direction: UIAnimator.MoveDirection.Left, ease: Ease.Linear);
            dialogSettingsVideo
                .Load()
                .OnBeforeClose(dialog =>
                {
                    dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.In,
                        direction: UIAnimator.MoveDirection.Left, ease: Ease.OutBack);
                })
                .OnAfterClose(dialog => { dialogView.IsInteractable = true; })
                .Open();
        }

        private void OnDifficultyButtonClicked()
        {
            dialogView.IsInteractable = false;
            dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.Out,
                direction: UIAnimator.MoveDirection.Left, ease: Ease.Linear);
            dialogSettingsDifficulty
                .Load()
                .OnBeforeClose(dialog =>
                {
                    // Unlike the other three handlers, this one checks that the view still exists
                    // before animating it back in.
                    if (dialogView != null)
                    {
                        dialogView.Move(Vector3.zero, animationType: UIAnimator.AnimationType.In,
                            direction: UIAnimator.MoveDirection.Left, ease: Ease.OutBack);
                    }
                })
                .OnAfterClose(dialog => { dialogView.IsInteractable = true; })
                .Open();
        }

        private void OnCancelButtonClicked()
        {
            dialogView.Close();
        }

        /// <summary>
        /// Saves all player settings to the current profile's data path, then closes.
        /// </summary>
        private void OnApplyButtonClicked()
        {
            playerSettings.IsPinchZoomEnabled = dialogView.EnablePinchZoom.isOn;
            playerSettings.Save(playerProfiles.GetPlayerProfileDataPath());
            dialogView.Close();
        }
    }
}
