/*
 * A popup that scales in to show a text, lets a coroutine wait until it has been on screen long
 * enough, and then, on Close, scales out and destroys itself.
 */
using UnityEngine;
using UnityEngine.Audio;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.UI;
using DG.Tweening;
using Newtonsoft.Json;
using Zenject;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
	public class PopupMiniGame : UIBehaviour
	{
		[SerializeField]
		private UIMultiTextGroup	label = null;
		[SerializeField, Range(0, 5)]
		private float				inDuration;
		[SerializeField, Range(0, 5)]
		private float				stayDuration;
		[SerializeField, Range(0, 5)]
		private float				outDelay;
		[SerializeField, Range(0, 5)]
		private float				outDuration;

		/// <summary>
		/// The returned instruction completes after inDuration plus stayDuration. The popup stays
		/// on screen until Close is called.
		/// </summary>
		public YieldInstruction	Open(string text)
		{
			label.SetText(text);

			RectTransform.localScale = Vector3.zero;

			var sequence = DOTween.Sequence()
				.Append(RectTransform.DOScale(Vector3.one, inDuration))
				.AppendInterval(stayDuration);

			return sequence.WaitForCompletion();
		}

		/// <summary>
		/// The game object is destroyed when the delayed scale-out finishes, so nothing should use
		/// this popup afterward.
		/// </summary>
		public void		Close()
		{
			RectTransform.DOScale(Vector3.zero, outDuration).SetDelay(outDelay).OnComplete(() => Destroy(gameObject));
		}
	}
}
