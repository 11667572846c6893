/*
 * A button locked behind progress, with lock images and a localized "value / total" label. Unlock
 * either sets the locked or unlocked state at once, or, when unlocking with animate, plays an
 * animation. The animation fades the locks, pops in the unlock images and fades the label. It then
 * hides every image and the label, enables the button and calls the callback. The animation
 * touches only the first two images of each list, so both lists need at least two entries.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
	public class ButtonLockUnlock : MonoBehaviour
	{
		[SerializeField] private UIButtonContainer buttonContainer;
		[SerializeField] private LocalizationParamsManager labelParams;
		[SerializeField] private TextMeshProUGUI label;
		[SerializeField] private List<Image> locks;
		[SerializeField] private List<Image> unlocks;
		[SerializeField, Range(0, 5)] private float fadeOutDuration;
		[SerializeField, Range(0, 5)] private float fadeOutLocksDuration;
		[SerializeField, Range(0, 5)] private float scaleDuration;
		[SerializeField, Range(0, 5)] private float waitDuration;

		public UIButtonContainer ButtonContainer => buttonContainer;

		public void SetCounts(int count, int total)
		{
			// Fills the VALUE and TOTAL parameters of the label's localized text.
			labelParams.SetParameterValue("VALUE", count.ToString());
			labelParams.SetParameterValue("TOTAL", total.ToString());
		}
		
		public void Unlock (bool isUnlocked, bool animate = false, Action onAnimComplete = null)
		{
			if (animate && isUnlocked)
			{
				var sequence = DOTween.Sequence();
				sequence.Insert(0, locks[0].DOFade(0, fadeOutLocksDuration));
				sequence.Insert(0, locks[1].DOFade(0, fadeOutLocksDuration));
				SetLocks(unlocks, true);
				// Unlock images start at zero scale so they grow in from nothing.
				unlocks[0].rectTransform.localScale = Vector3.zero;
				unlocks[1].rectTransform.localScale = Vector3.zero;
				sequence.Insert(0, unlocks[0].rectTransform.DOScale(1, scaleDuration));
				sequence.Insert(0, unlocks[1].rectTransform.DOScale(1, scaleDuration));
				// Append starts the label fade after everything inserted so far. With 0.5 s lock
				// fades and a 0.3 s scale, it runs from 0.5 s.
				sequence.Append(label.DOFade(0, fadeOutDuration));
				// Insert uses absolute time, so the unlock images start fading at waitDuration
				// whatever the earlier steps took. With waitDuration 1 and 0.5 s fades, the
				// animation completes at 1.5 s.
				sequence.Insert(waitDuration, unlocks[0].DOFade(0, fadeOutLocksDuration));
				sequence.Insert(waitDuration, unlocks[1].DOFade(0, fadeOutLocksDuration));
				sequence.OnComplete(() =>
				{
					SetLocks(locks, false);
					SetLocks(unlocks, false);
					label.gameObject.SetActive(false);
					buttonContainer.Button.interactable = true;
					onAnimComplete?.Invoke();
				});
			}
			else
			{
				// Also used when animate is true but isUnlocked is false. Locks and label show
				// only while locked, unlock images are always hidden, and the button is usable
				// only when unlocked.
				SetLocks(locks, !isUnlocked);
				SetLocks(unlocks, false);
				this.label.gameObject.SetActive(!isUnlocked);
				buttonContainer.Button.interactable = isUnlocked;
			}
		}

		private void SetLocks(List<Image> images, bool isEnabled)
		{
			foreach (var image in images)
			{
				image.gameObject.SetActive(isEnabled);
			}
		}
	}
}
