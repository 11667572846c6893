/*
 * Base panel for mini-game counters. It holds the count label and the last value shown, and writes
 * either a plain "count / total" pair or a single number grouped with the injected config's number
 * format, optionally tweened.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.UI;

namespace AlroVia.RoadTrip.Views
{
	public class PanelMiniGame : UIPanel
	{
		private Tweener		tweener = null;

		[Inject]
		protected Config	config = null;

		[SerializeField]
		protected TextMeshProUGUI	countLabel = null;

		[SerializeField, Range(0, 1)]
		protected float				updateDuration;

		public void		ShowCount(int count, int total)
		{
			countLabel.text = string.Format("{0} / {1}", count, total);
		}

		public void		ShowCount(int newCount, bool animate)
		{
			// The stored value is replaced before any tween starts, so a later call compares
			// against the target, not against the number currently on screen.
			if (newCount == currentCount)
				return;

			int		displayCount = currentCount;
			currentCount = newCount;

			if (animate)
			{
				if (tweener?.active == true)
					tweener.Kill();

				tweener = DOTween.To(() => displayCount, x => displayCount = x, newCount, updateDuration)
					.SetEase(Ease.Linear)
					.OnUpdate(() => countLabel.text = displayCount.ToString("N0", config.NumberFormatInfo));
			}
			else
				countLabel.text = newCount.ToString("N0", config.NumberFormatInfo);
		}

		/// <summary>
		/// Starts at -1 so the very first call, even with zero, is never skipped as a repeat.
		/// </summary>
		protected int	currentCount = -1;
	}
}
