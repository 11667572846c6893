/*
 * Shows a solitaire minimum score on the inherited count label as a number grouped with the
 * config's number format, without animation.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using AlroVia.RoadTrip.Core;

namespace AlroVia.RoadTrip.Views
{
	public class PanelSolitaireMinScore : PanelMiniGame
	{
		public void		ShowMinScore(int score)
		{
			countLabel.text = score.ToString("N0", config.NumberFormatInfo);
		}
	}
}
