/*
 * A paged map view. Level cards are built into groups, with one stretched RectTransform per group
 * under cards. The view slides a group off to either side, shows an "n / total" group counter and
 * sets the arrow buttons. It also drives the level progress bar, the score panel and the bottom
 * buttons. SetupGroups must run before ShowGroupCount or UpdateGroupButtons, since both read
 * totalGroups. CreateGroup must run for a group before ShowGroup, ShowPrevGroup or ShowNextGroup,
 * whose dictionary lookups throw otherwise; GetHasGroup lets callers check first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.Layout;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AlroVia.RoadTrip.UI;

namespace AlroVia.RoadTrip.Views
{
    public class BonusMap : UICanvasGroup
    {
        private static readonly ILogger log = Debug.unityLogger;

		/// <summary>
		/// Built group containers, keyed by the zero-based group index.
		/// </summary>
		private readonly Dictionary<int, RectTransform> groups = new Dictionary<int, RectTransform>();
		private int totalGroups;
		/// <summary>
		/// The last count passed to ShowTotalLevelsProgress; the next animated update counts up
		/// from it.
		/// </summary>
		private int currentTotalLevels;

		[SerializeField] private MapLayout mapLayout;
		[SerializeField] private RectTransform cards;
		[SerializeField] private PanelScore panelScore;

		[Header("Progress")]
		[SerializeField] CanvasGroup progressCanvasGroup;
		[SerializeField] TextMeshProUGUI totalLevels;
		[SerializeField] Image progress;
		[SerializeField, Range(0, 1)] float progressFadeInDuration;
		[SerializeField, Range(0, 1)] float fillDuration;
		[SerializeField, Range(0, 1)] float updateDuration;

        [Header("Arrows")] 
        [SerializeField]
        private UIButtonContainer prevButtonContainer;
        [SerializeField]
        private UIButtonContainer nextButtonContainer;
        
        [Header("Bottom")]  
		[SerializeField] private UIButtonsSlideOut buttonsSlideOut;
		[SerializeField] private UIButtonContainer mainMenuButtonContainer;
		[SerializeField] private UIButtonContainer helpButtonContainer;
		[SerializeField] private UIButtonContainer settingsButtonContainer;
		[SerializeField] private UIButtonContainer achievementsButtonContainer;

		[Header("Groups")]
		[SerializeField, Range(0, 1)] private float groupDuration;
		[SerializeField] private TextMeshProUGUI groupsCount;

		public UIButton MainMenuButton => mainMenuButtonContainer.Button;
		public UIButton HelpButton => helpButtonContainer.Button;
		public UIButton SettingsButton => settingsButtonContainer.Button;
		public UIButton AchievementsButton => achievementsButtonContainer.Button;
		
		public UIButton PrevButton => prevButtonContainer.Button;
		public UIButton NextButton => nextButtonContainer.Button;

        void Start ()
		{
			// A total of 1 hides the count label and leaves the bar empty until real numbers
			// arrive.
			this.ShowTotalLevelsProgress(0, 1);
		}

		/// <summary>
		/// The returned sequence is paused, so the caller must play it; the progress group is made
		/// transparent right away so it stays hidden until then.
		/// </summary>
		public Sequence SetupAnimIn ()
		{
			var sequence = DOTween.Sequence();
			sequence.Insert(0, panelScore.DoMoveIn());
			progressCanvasGroup.alpha = 0;
			sequence.Insert(0, progressCanvasGroup.DOFade(1, progressFadeInDuration));
			sequence.Pause();
			return sequence;
		}

		public void FadeOut (Action onComplete)
		{
			canvasGroup.DOFade(0, duration).OnComplete(() => onComplete?.Invoke());
		}
		
		/// <summary>
		/// Only records the group count from the layout; it builds no groups.
		/// </summary>
		public void SetupGroups (int availableCount)
		{
			totalGroups = mapLayout.GetTotalGroups(availableCount);
			log.Log(LogType.Log, $"totalGroups {totalGroups} available {availableCount}");
		}

		public bool GetHasGroup (int mapGroup)
		{
			return this.groups.ContainsKey(mapGroup);
		}

		public void ShowGroup (int mapGroup, Action<Transform> restoreAction) 
		{
			var group = this.groups[mapGroup];
			// Reset in case we are transitioning.
			group.anchoredPosition3D = Vector3.zero;
			for (int i = 0; i < group.childCount; i++)
			{
				restoreAction?.Invoke(group.GetChild(i));
			}
			ShowGroupCount(mapGroup);
		}

		/// <summary>
		/// Shows a one-based index, so group 0 of 3 reads "1 / 3".
		/// </summary>
		public void ShowGroupCount (int mapGroup)
		{
			groupsCount.text = $"{mapGroup+1} / {totalGroups}";
		}

		/// <summary>
		/// Add throws if a group with the same index was already created.
		/// </summary>
		public void CreateGroup(int mapGroup, Func<int, Transform, RectTransform> instantiateFunc)
		{
			var group = new GameObject($"group{mapGroup}", typeof(RectTransform));
			group.transform.SetParent(this.cards);
			var rt = group.GetComponent<RectTransform>();
			rt.SetReset();
			rt.SetStretchStretch();
			groups.Add(mapGroup, rt);

			var children = new List<RectTransform>();
			foreach (var info in mapLayout.MapLayoutInfos.Where(info => info.Group == mapGroup))
			{
				// Each card gets its index in the full layout list, not its position within the
				// group.
				var index = mapLayout.MapLayoutInfos.IndexOf(info);
				var child = instantiateFunc?.Invoke(index, group.transform);
				// Cards the factory returns as null are left out of the layout.
				if (child != null)
				{
					children.Add(child);
				}
			}

			this.mapLayout.LayoutGroup(children);
		}

		public void UpdateGroupButtons (int mapGroup)
		{
			// With 3 groups, group 0 disables Prev and group 2 disables Next.
			PrevButton.interactable = (mapGroup > 0);
            NextButton.interactable = (mapGroup < totalGroups - 1);
		}

		/// <summary>
		/// Slides the group right by half the canvas width plus the part of the group left of its
		/// pivot. A 1080-wide group with a centred pivot on a 1080-wide canvas moves 540 + 540 =
		/// 1080, fully off screen. onCompleted is called without a null check, so it must be given.
		/// </summary>
		public void ShowPrevGroup (int mapGroup, Action onCompleted)
		{
			var rt = groups[mapGroup];
			var rect = this.uiCanvas.Rect;
			var x = rect.width * 0.5f + (rt.rect.width * (rt.pivot.x));
			var position = rt.anchoredPosition3D;
			var position3D = new Vector3(x, position.y, position.z);
			rt.DOAnchorPos3D(position3D, groupDuration).OnComplete(() => onCompleted());
		}

		/// <summary>
		/// Same distance as ShowPrevGroup, but the group slides left.
		/// </summary>
		public void ShowNextGroup (int mapGroup, Action onCompleted)
		{
			var rt = groups[mapGroup];
			var rect = this.uiCanvas.Rect;
			var x = rect.width * 0.5f + (rt.rect.width * (rt.pivot.x));
			var position = rt.anchoredPosition3D;
			var position3D = new Vector3(-x, position.y, position.z);
			rt.DOAnchorPos3D(position3D, groupDuration).OnComplete(() => onCompleted());
		}

		public void ShowTotalScore (int newScore)
		{
			this.panelScore.ShowScore(newScore);
		}

		/// <summary>
		/// The count label shows only when total is above 1, and the bar fill is count / total.
		/// </summary>
		public void ShowTotalLevelsProgress(int count, int total, bool animate = false)
		{
			this.totalLevels.gameObject.SetActive(total > 1);

			var displayCount = currentTotalLevels;
			// The stored count is updated before the tween, so a call made while a tween is still
			// running starts from the new target.
			currentTotalLevels = count;
			var percent = (float)count / total;
			if (animate)
			{
				// Tweens a local integer from the previous count to the new one and rewrites the
				// label on each tick; going from 3 to 7 shows whole numbers only.
				DOTween.To(() => displayCount, value => displayCount = value, count, updateDuration).OnUpdate(() =>
				{
					this.totalLevels.text = $"{displayCount} / {total}";
				});
				this.progress.DOFillAmount(percent, fillDuration);
			}
			else
			{
				this.totalLevels.text = $"{count} / {total}";
				this.progress.fillAmount = percent;
			}
		}
		
		public void HideButtons ()
		{
			buttonsSlideOut.Hide();
		}

		public void ShowButtons ()
		{
			buttonsSlideOut.Show();
		}
    }
}
