/*
 * Writes a minutes:seconds clock into the inherited count label. Each part is zero-padded to two
 * digits (5 and 7 become 05:07) inside a TextMesh Pro monospace tag, so the digits keep a fixed
 * width.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using AlroVia.RoadTrip.Core;

namespace AlroVia.RoadTrip.Views
{
	public class PanelSolitaireTime : PanelMiniGame
	{
		public void		ShowTime(int min, int sec)
		{
			countLabel.text = String.Format("<mspace=20>{0:D2}:{1:D2}</mspace>", min, sec);
		}
	}
}
