/*
 * Controls the in-game menu. It wires its buttons, opens help and settings on top of itself while
 * disabling its own input, and routes Map and Main Menu requests through a confirmation dialog or
 * a skip dialog. Callers register the return actions with the chaining setters. An action runs
 * only after this menu has closed, and it receives whether the player chose to skip. Modes where
 * GetIsWord is true get a yes/no confirmation; every other case gets the skip dialog.
 */
using System;
using DG.Tweening;
using I2.Loc;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
	/// <summary>
	///     Controller for the menu dialog
	/// </summary>
	[CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogMenu", fileName = "Assets/Resources/Dialogs/dialog_menu")]
	public class DialogMenu : DialogBase<DialogMenu, Views.DialogMenu> {
		private static readonly ILogger log = Debug.unityLogger;

		/// <summary>
		/// Set by SetOnReturnToMap and SetOnReturnToMainMenu; while they are null, the matching
		/// buttons do nothing.
		/// </summary>
		private Action<bool> returnToMapAction;
		private Action<bool> returnToMainMenuAction;

		[Inject]
		private DialogConfirmation dialogConfirmation;

		[InjectOptional]
		private DialogHelp dialogHelp;

		[Inject]
		private GameManager gameManager;

		[Inject]
		private DialogSettings dialogSettings;

		[Inject]
		private DialogSkip dialogSkip;

		[SerializeField]
		private bool showMapButton;

		protected override void Setup() {
			dialogView.MainMenuButton.onClick.RemoveAllListeners();
			dialogView.MainMenuButton.onClick.AddListener(OnMainMenuButtonClicked);

			dialogView.MapButton.onClick.RemoveAllListeners();
			dialogView.MapButton.onClick.AddListener(OnMapButtonClicked);

			dialogView.SettingsButton.onClick.RemoveAllListeners();
			dialogView.SettingsButton.onClick.AddListener(OnSettingsButtonClicked);

			dialogView.HelpButton.onClick.RemoveAllListeners();
			dialogView.HelpButton.onClick.AddListener(OnHelpButtonClicked);

			dialogView.ResumeButton.onClick.RemoveAllListeners();
			dialogView.ResumeButton.onClick.AddListener(OnResumeButtonClicked);
		}

		private void OnResumeButtonClicked() {
			dialogView.Close();
		}

		public DialogMenu SetOnReturnToMap(Action<bool> action) {
			returnToMapAction = action;
			return this;
		}

		public DialogMenu SetOnReturnToMainMenu(Action<bool> action) {
			returnToMainMenuAction = action;
			return this;
		}

		public DialogMenu SetEnableMapButton(bool isEnabled) {
			dialogView.SetEnableMapButton(isEnabled);
			return this;
		}

		private void OnQuitButtonClicked() {
			dialogConfirmation.Load()
				.SetTitle(LocalizationManager.GetTranslation("EXIT_GAME"))
				.SetBody(LocalizationManager.GetTranslation("EXIT_GAME1"))
				.OnAfterClose(dialog => {
					if (dialog.Result == DialogResult.Yes) {
						Application.Quit();
					}
				});
			dialogConfirmation.Open();
		}

		private void OnSupportButtonClicked() { }

		private void OnHelpButtonClicked() {
			// dialogHelp is optionally injected; where it is not bound the button does nothing.
			if (dialogHelp == null) {
				return;
			}

			// Menu input stays off until the help dialog closes.
			dialogView.IsInteractable = false;

			dialogHelp.Load();
			dialogHelp.ShowAll();
			dialogHelp.OnAfterClose(help => { dialogView.IsInteractable = true; });
			dialogHelp.Open();
		}

		private void OnSettingsButtonClicked() {
			dialogView.IsInteractable = false;

			dialogSettings.Load()
				.OnBeforeOpen(dialog => {
					var canvasGroup = dialog.GetUICanvasGroup();
					// The menu slides out over half the settings dialog's duration, in the
					// direction opposite to the one settings moves in.
					var duration = canvasGroup.Duration * 0.5f;
					var moveDirection = UIAnimator.Reverse(canvasGroup.MoveDirection);

					dialogView.Move(
						Vector3.zero,
						0f, duration,
						null,
						null,
						UIAnimator.AnimationType.Out,
						moveDirection,
						Ease.Linear);
				})
				.OnBeforeClose(dialog => {
					var canvasGroup = dialog.GetUICanvasGroup();
					// On close, the menu slides back in over the full duration with an OutBack
					// ease.
					var duration = canvasGroup.Duration;
					var moveDirection = UIAnimator.Reverse(canvasGroup.MoveDirection);

					dialogView.Move(
						Vector3.zero,
						0f, duration,
						null,
						null,
						UIAnimator.AnimationType.In,
						moveDirection,
						Ease.OutBack);
				});

			dialogSettings.OnAfterClose(dialog => { dialogView.IsInteractable = true; });
			dialogSettings.Open();
		}

		private void OnMapButtonClicked() {
			if (returnToMapAction == null) {
				return;
			}

			// The word-mode check needs a current level; without one, the skip dialog is used.
			if (gameManager.CurrentSceneLevelInfo != null && gameManager.CurrentSceneLevelInfo.GameMode.GetIsWord()) {
				ShowConfirmationDialog("RETURN_TO_MAP", returnToMapAction);
			}
			else {
				ShowSkipDialog("RETURN_TO_MAP", returnToMapAction);
			}
		}

		private void OnMainMenuButtonClicked() {
			if (returnToMainMenuAction == null) {
				return;
			}

			if (gameManager.CurrentSceneLevelInfo != null && gameManager.CurrentSceneLevelInfo.GameMode.GetIsWord()) {
				ShowConfirmationDialog("RETURN_TO_MAIN_MENU", returnToMainMenuAction);
			}
			else {
				ShowSkipDialog("RETURN_TO_MAIN_MENU", returnToMainMenuAction);
			}
		}

		private void ShowConfirmationDialog(string title, Action<bool> onCloseAction) {
			dialogView.IsInteractable = false;
			dialogConfirmation.Load()
				.SetTitle(LocalizationManager.GetTranslation(title))
				.SetBody(LocalizationManager.GetTranslation("RETURN_TO_MAP1"))
				.OnAfterClose(dialog => {
					if (dialog.Result == DialogResult.Yes) {
						// On Yes the action is queued to run after this menu closes, and it
						// receives false; on No the menu still closes but no action runs.
						OnAfterClose(menu => { onCloseAction?.Invoke(false); });
					}

					Close();
				});
			dialogConfirmation.Open();
		}

		private void ShowSkipDialog(string title, Action<bool> onCloseAction) {
			dialogView.IsInteractable = false;
			dialogSkip.Load()
				.SetTitle(LocalizationManager.GetTranslation(title))
				.OnAfterClose(dialog => {
					// Resume queues nothing; any other result queues the action, which receives
					// true only for Skip. The menu closes in every case.
					if (dialog.Result != DialogSkip.SkipResult.Resume) {
						var isSkipped = dialog.Result == DialogSkip.SkipResult.Skip;
						OnAfterClose(menu => { onCloseAction?.Invoke(isSkipped); });
					}

					Close();
				});
			dialogSkip.Open();
		}
	}
}
