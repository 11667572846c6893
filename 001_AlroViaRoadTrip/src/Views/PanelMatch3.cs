/*
 * Counts a match-three value up or down on the shared mini-game label, stepping it with a linear
 * tween over the panel's duration instead of jumping straight to the new number.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Zenject;
using AlroVia.RoadTrip.Core;

namespace AlroVia.RoadTrip.Views
{
	public class PanelMatch3 : PanelMiniGame
	{
		private Tweener		tweener = null;

		[SerializeField]
		private Image		target = null;

		public Image		Target	{ get { return target; } }

		public void		UpdateCount(int newCount)
		{
			if (newCount == currentCount)
				return;

			int		displayCount = currentCount;
			currentCount = newCount;

			if (tweener?.active == true)
				tweener.Kill();

			// Each tween step passes the interpolated value to the base ShowCount with animation
			// off, so the label text is written directly on every frame.
			tweener = DOTween.To(() => displayCount, x => displayCount = x, newCount, duration)
				.SetEase(Ease.Linear)
				.OnUpdate(() => ShowCount(displayCount, false))
				.OnComplete(() => ShowCount(displayCount, false));
		}
	}
}
