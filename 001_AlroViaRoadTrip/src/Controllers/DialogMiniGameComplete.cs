/*
 * Plays the mini-game completion score animation: Setup(int, int, int) has the view build a tween
 * sequence, which is played when the view raises AfterOpenEvent, so that overload must run before
 * the dialog opens.
 */
using DG.Tweening;
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers {
	/// <summary>
	///     Controller for the MiniGame Complete dialog.
	/// </summary>
	[CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogMiniGameComplete",
		fileName = "Assets/Resources/Dialogs/dialog_minigame_complete")]
	public class DialogMiniGameComplete : DialogBase<DialogMiniGameComplete, Views.DialogMiniGameComplete> {
		private Sequence sequence;

		protected override void Setup() {
			// Unsubscribing first keeps repeated Setup calls from registering the handler twice.
			dialogView.AfterOpenEvent -= OnAfterOpenEvent;
			dialogView.AfterOpenEvent += OnAfterOpenEvent;
		}

		public void Setup(int scorePreviousValue, int scoreNowValue, int totalScoreValue) {
			sequence = dialogView.Setup(scorePreviousValue, scoreNowValue, totalScoreValue);
		}

		private void OnAfterOpenEvent(UICanvasGroup uiCanvasGroup) {
			sequence.Play();
		}
	}
}
