/*
 * A map card for one scene. Setup fills in its fixed content, then chained Show calls update the
 * item counts, the all-found badges, the completed mark and a fill-based progress meter. Each
 * badge or count remembers what it last showed and, when asked to animate, pops in from zero scale
 * only on a real change, so repeated refreshes with the same data stay still. ScaleIn and Hide
 * control the scale of the whole card when it enters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.Core;
using DG.Tweening;
using I2.Loc;
using TMPro;

namespace AlroVia.RoadTrip.Views
{
	public class SceneCard : UIBehaviour
	{
		/// <summary>
		/// These hold the last values shown and are compared to skip repeat pops. The counts start
		/// at 0 and completion starts at false.
		/// </summary>
		private int		lastSpecialItemCount;
		private int		lastBonusItemCount;
		private bool	lastIsCompleted = false;

		[SerializeField]
		private TextMeshProUGUI	sceneName = null;
		[SerializeField]
		private TextMeshProUGUI	specialItemCount = null;
		[SerializeField]
		private TextMeshProUGUI	bonusItemCount = null;
		[SerializeField]
		private Image			scene = null;
		[SerializeField]
		private Image			progress = null;
		[SerializeField]
		private Image			collectorsEditionBadge = null;
		[SerializeField]
		private Image			completed = null;
		[SerializeField]
		private Image			shields = null;
		[SerializeField]
		private Image			shieldsAllFound = null;
		[SerializeField]
		private Image			robots = null;
		[SerializeField]
		private Image			robotsAllFound = null;
		[SerializeField]
		private MapButton		button = null;
		[SerializeField]
		private GameObject		progressMeter = null;

		[SerializeField, Range(0, 1)]
		private float			fillDuration;
		[SerializeField, Range(0, 1)]
		private float			updateDuration;
		[SerializeField, Range(0, 1)]
		private float			scaleDuration;

		public MapButton	Button	{ get { return button; } }

		/// <summary>
		/// Hide first forces the scale to zero, so the returned tween always grows from nothing,
		/// with an OutBack overshoot.
		/// </summary>
		public Tween	ScaleIn()
		{
			Hide();

			return
				RectTransform.DOScale(Vector3.one, scaleDuration).SetEase(Ease.OutBack);
		}

		public void		Hide()
		{
			RectTransform.localScale = Vector3.zero;
		}

		public SceneCard	Setup(string id, string textId, Sprite thumb, bool isCollectorsEdition, bool isUnlimitedMode)
		{
			// The object's name is set to the scene id.
			name = id;
			sceneName.GetComponent<Localize>().Term = textId;
			scene.sprite = thumb;
			collectorsEditionBadge.gameObject.SetActive(isCollectorsEdition);
			progressMeter.SetActive(false);
			// In unlimited mode the shield and robot markers are hidden; their all-found badges
			// are left as they are.
			shields.gameObject.SetActive(!isUnlimitedMode);
			robots.gameObject.SetActive(!isUnlimitedMode);

			return this;
		}

		public SceneCard	ShowAllFoundSpecialItems(bool allFound, bool animate = false)
		{
			// The previous state is read from activeInHierarchy before the change, so the pop
			// plays only when the badge was not showing. The badge also reads as hidden while a
			// parent is inactive.
			var		lastAllFound = shieldsAllFound.gameObject.activeInHierarchy;

			shieldsAllFound.gameObject.SetActive(allFound);

			if (animate && !lastAllFound)
			{
				shieldsAllFound.rectTransform.localScale = Vector3.zero;
				shieldsAllFound.rectTransform.DOScale(Vector3.one, updateDuration).SetEase(Ease.OutBack);
			}

			return this;
		}

		/// <summary>
		/// Follows the same rules as ShowAllFoundSpecialItems, applied to the robots badge.
		/// </summary>
		public SceneCard	ShowAllFoundBonusItems(bool allFound, bool animate = false)
		{
			var		lastAllFound = robotsAllFound.gameObject.activeInHierarchy;

			robotsAllFound.gameObject.SetActive(allFound);

			if (animate && !lastAllFound)
			{
				robotsAllFound.rectTransform.localScale = Vector3.zero;
				robotsAllFound.rectTransform.DOScale(Vector3.one, updateDuration).SetEase(Ease.OutBack);
			}

			return this;
		}

		public SceneCard	ShowCompleted(bool isCompleted, bool animate = false)
		{
			completed.gameObject.SetActive(isCompleted);

			// Visibility is applied on every call, but only a change from the stored state can
			// animate, so a first call with false never pops.
			if (lastIsCompleted == isCompleted)
				return this;
			lastIsCompleted = isCompleted;

			if (animate)
			{
				completed.rectTransform.localScale = Vector3.zero;
				completed.rectTransform.DOScale(Vector3.one, updateDuration).SetEase(Ease.OutBack);
			}

			return this;
		}

		public SceneCard	ShowSpecialItemCount(int count, bool animate = false)
		{
			// A zero count hides the label. Because the stored count starts at 0, a first call
			// with 0 never pops.
			specialItemCount.gameObject.SetActive(count > 0);
			specialItemCount.text = count.ToString();

			if (lastSpecialItemCount == count)
				return this;
			lastSpecialItemCount = count;

			if (animate)
			{
				specialItemCount.rectTransform.localScale = Vector3.zero;
				specialItemCount.rectTransform.DOScale(Vector3.one, updateDuration).SetEase(Ease.OutBack);
			}

			return this;
		}

		/// <summary>
		/// Follows the same rules as ShowSpecialItemCount, applied to the bonus count label.
		/// </summary>
		public SceneCard	ShowBonusItemCount(int count, bool animate = false)
		{
			bonusItemCount.gameObject.SetActive(count > 0);
			bonusItemCount.text = count.ToString();

			if (lastBonusItemCount == count)
				return this;
			lastBonusItemCount = count;

			if (animate)
			{
				bonusItemCount.rectTransform.localScale = Vector3.zero;
				bonusItemCount.rectTransform.DOScale(Vector3.one, updateDuration).SetEase(Ease.OutBack);
			}

			return this;
		}

		public void		ShowProgress(int count, int total, bool animate = false)
		{
			progressMeter.SetActive(count > 0);

			// The fill is count divided by total as a float; for example, 3 of 4 gives 0.75. total
			// must be above zero to give a value in range, and the meter stays hidden while count
			// is 0.
			float	value = (float)count / total;

			if (animate)
				progress.DOFillAmount(value, fillDuration);
			else
				progress.fillAmount = value;
		}
	}
}
