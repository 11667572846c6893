/*
 * Shows how many special items are found out of the maximum, using a localized "X_OF_Y" term when
 * the label carries a parameter manager. It also drives a fill image that pops in and, unless the
 * maximum is reached, fades back out.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Zenject;
using AlroVia.RoadTrip.Core;
using I2.Loc;

namespace AlroVia.RoadTrip.Views
{
	public class PanelSpecialItems : Panel
	{
		private Sequence	sequence = null;

		[SerializeField]
		private TextMeshProUGUI	specialItemsLabel = null;
		[SerializeField]
		private Image			specialItemFilled = null;

		[SerializeField, Range(0, 1)]
		protected float			updateDuration;

		private void	OnDestroy()
		{
			if (sequence?.active == true)
				sequence.Kill();
		}

		public void		ShowSpecialItems(int specialItemCount, int maxSpecialItems, bool animate = false)
		{
			// X and Y are set on the label's parameter manager, and the label's object is passed
			// to the translation call as the source of those parameters.
			var		locManager = specialItemsLabel.GetComponent<LocalizationParamsManager>();

			if (locManager != null)
			{
				locManager.SetParameterValue("X", specialItemCount.ToString(), true);
				locManager.SetParameterValue("Y", maxSpecialItems.ToString(), true);
				specialItemsLabel.text = LocalizationManager.GetTranslation("X_OF_Y", true, 0, true, true, specialItemsLabel.gameObject);
			}
			else
			{
				// Without a parameter manager the label falls back to a plain pair such as "3 /
				// 5".
				specialItemsLabel.text = string.Format("{0:0} / {1:0}", specialItemCount, maxSpecialItems);
			}

			if (animate)
			{
				// An earlier pop still running is killed, so only this one sets the fill.
				if (sequence?.active == true)
					sequence.Kill();

				specialItemFilled.gameObject.SetActive(true);
				specialItemFilled.rectTransform.localScale = Vector3.zero;

				sequence = DOTween.Sequence()
					.Append(specialItemFilled.rectTransform.DOScale(Vector3.one, updateDuration));

				// Below the maximum, the pop fades to clear after scaling in, so 3 of 5 only
				// flashes. At 5 of 5 it stays visible.
				if (specialItemCount < maxSpecialItems)
					sequence.Append(specialItemFilled.DOFade(0, updateDuration));

				sequence
					.OnComplete(() =>
					{
						// At the end the image stays shown only when the maximum is reached, and
						// its color is reset to white to undo the fade before the next pop.
						specialItemFilled.gameObject.SetActive(specialItemCount == maxSpecialItems);
						specialItemFilled.color = Color.white;
					});
			}
			else
				specialItemFilled.gameObject.SetActive(specialItemCount == maxSpecialItems);
		}
	}
}
