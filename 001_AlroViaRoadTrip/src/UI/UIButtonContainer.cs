/*
 * Exposes a button and its shadow, and scales the container in from zero using the duration, delay
 * and easing of a UIScaleOnStart on the same object.
 */
using DG.Tweening;
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace AlroVia.RoadTrip.UI
{
	public class UIButtonContainer : UIBehaviour
	{
		[SerializeField]
		private Image shadow;

		[SerializeField]
		private UIButton button;

		public Image Shadow => shadow;

		public UIButton Button => button;

		public Tweener DoScaleIn()
		{
			var uiScaleOnStart = GetComponent<UIScaleOnStart>();
			if (uiScaleOnStart != null)
			{
				// Reset first so the tween always grows from nothing.
				RectTransform.localScale = Vector3.zero;

				return RectTransform.DOScale(Vector3.one, uiScaleOnStart.Duration).SetDelay(uiScaleOnStart.Delay).SetEase(uiScaleOnStart.Easing);
			}
			// Callers get null when no UIScaleOnStart is attached, so they must check before
			// chaining.
			return null;
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}
	}
}
