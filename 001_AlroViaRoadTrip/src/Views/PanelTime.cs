/*
 * Writes a minutes:seconds time into its own label. Each part is zero-padded to two digits inside
 * a TextMesh Pro monospace tag, so the digits keep a fixed width.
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
	public class PanelTime : Panel
	{
		[SerializeField]
		private TextMeshProUGUI	timeLabel = null;

		public void		ShowTime(int min, int sec)
		{
			timeLabel.text = String.Format("<mspace=20>{0:D2}:{1:D2}</mspace>", min, sec);
		}
	}
}
