/*
 * A postcard filled with a stamp, a background and a state name, then faded in and out through its
 * canvas group. Each fade reports completion to an action supplied by the caller.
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
using AlroVia.RoadTrip.UI;

namespace AlroVia.RoadTrip.Views
{
	public class Postcard : UICanvasGroup
	{
		[SerializeField]
		private TextMeshProUGUI	stateName = null;
		[SerializeField]
		private Image			background = null;
		[SerializeField]
		private Image			stamp = null;

		[SerializeField, Range(0, 5)]
		private float			waitDuration;

		/// <summary>
		/// Starting at alpha 0 keeps the card hidden until FadeIn.
		/// </summary>
		public void		Start()
		{
			canvasGroup.alpha = 0;
		}

		public void		Setup(Sprite stampSprite, Sprite backgroundSprite, string text)
		{
			stamp.sprite = stampSprite;
			background.sprite = backgroundSprite;
			stateName.text = text;
			// Native size is set after the sprite is swapped, so the stamp takes the new sprite's
			// pixel size.
			stamp.SetNativeSize();
		}

		/// <summary>
		/// onCompleted runs after the fade plus the extra waitDuration pause, not at the moment the
		/// card becomes fully visible.
		/// </summary>
		public void		FadeIn(Action onCompleted)
		{
			DOTween.Sequence()
				.Append(canvasGroup.DOFade(1, duration))
				.AppendInterval(waitDuration)
				.OnComplete(() => onCompleted?.Invoke());
		}

		public void		FadeOut(Action onCompleted)
		{
			canvasGroup
				.DOFade(0, duration)
				.OnComplete(() => onCompleted?.Invoke());
		}
	}
}
