/*
 * Shows the running score as a grouped number, tweening linearly from the previous score to the
 * new one whenever it changes.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using AlroVia.RoadTrip.Core;

namespace AlroVia.RoadTrip.Views
{
	public class PanelScore : Panel
	{
		private Tweener		tweener = null;
		private int			currentScore = 0;

		[Inject]
		private Config		config = null;

		[SerializeField]
		private TextMeshProUGUI	scoreLabel = null;

		[SerializeField, Range(0, 1)]
		private float			scoreDuration;

		private void	Start()
		{
			scoreLabel.text = "0";
		}

		/// <summary>
		/// Killing a live tween stops its update callback from writing to the label after this
		/// panel is destroyed.
		/// </summary>
		private void	OnDestroy()
		{
			if (tweener?.active == true)
				tweener.Kill();
		}

		public void		ShowScore(int newScore)
		{
			// The on-screen start value is read before the stored score is replaced. currentScore
			// starts at 0 to match the "0" written in Start.
			int		displayScore = currentScore;
			currentScore = newScore;

			if (displayScore == newScore)
				return;

			if (tweener?.active == true)
				tweener.Kill();

			tweener = DOTween.To(() => displayScore, x => displayScore = x, newScore, scoreDuration)
				.SetEase(Ease.Linear)
				.OnUpdate(() => scoreLabel.text = displayScore.ToString("N0", config.NumberFormatInfo));
		}
	}
}
