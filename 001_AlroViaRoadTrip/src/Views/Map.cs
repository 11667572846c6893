/*
 * Runs the map screen's HUD: the top item and score panels, the level progress bar and counter,
 * the paged groups of scene buttons with their arrows, and the bottom buttons. CreateGroup builds
 * each group and stores it in a dictionary by group index. ShowGroup, ShowPrevGroup and
 * ShowNextGroup later look groups up there to reset them or slide them off screen. SetupGroups
 * must run before the group counter or the arrows are updated, because both read totalGroups.
 * ShowTotalLevelsProgress remembers the count it last showed, so an animated update counts up from
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.Layout;
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
  public class Map : UICanvasGroup
  {
    [SerializeField]
    private MapLayout mapLayout;
    [SerializeField]
    private RectTransform scenes;
    [Header("Top")]
    [SerializeField]
    private PanelSpecialItems panelSpecialItems;
    [SerializeField]
    private PanelScore panelScore;
    [SerializeField]
    private PanelBonusItems panelBonusItems;
    [SerializeField]
    private PanelLayout panelLayout;
    [Header("Progress")]
    [SerializeField]
    private CanvasGroup progressCanvasGroup;
    [SerializeField]
    private TextMeshProUGUI totalLevels;
    [SerializeField]
    private Image progress;
    [SerializeField]
    [Range(0f, 1f)]
    private float progressFadeInDuration;
    [SerializeField]
    [Range(0f, 1f)]
    private float fillDuration;
    [SerializeField]
    [Range(0f, 1f)]
    private float updateDuration;
    [Header("Arrows")]
    [SerializeField]
    private UIButtonContainer prevButtonContainer;
    [SerializeField]
    private UIButtonContainer nextButtonContainer;
    [Header("Bottom")]
    [SerializeField]
    private UIButtonsSlideOut buttonsSlideOut;
    [SerializeField]
    private UIButtonContainer mainMenuButtonContainer;
    [SerializeField]
    private UIButtonContainer helpButtonContainer;
    [SerializeField]
    private UIButtonContainer settingsButtonContainer;
    [SerializeField]
    private UIButtonContainer achievementsButtonContainer;
    [Header("Groups")]
    [SerializeField]
    [Range(0f, 1f)]
    private float groupDuration;
    [SerializeField]
    private TextMeshProUGUI groupsCount;
    /// <summary>
    /// CreateGroup adds with Dictionary.Add, so creating the same index twice throws. ShowGroup and
    /// the slide methods use the indexer, so an uncreated index throws KeyNotFoundException;
    /// GetHasGroup lets callers check first.
    /// </summary>
    private readonly Dictionary<int, RectTransform> groups = new Dictionary<int, RectTransform>();
    /// <summary>
    /// Stays zero until SetupGroups runs. Until then the counter reads "n / 0", and Next is never
    /// interactable because mapGroup &lt; -1 is false for any group index from zero up.
    /// </summary>
    private int totalGroups;
    /// <summary>
    /// The count last passed to ShowTotalLevelsProgress; an animated update uses it as the starting
    /// value of its count-up.
    /// </summary>
    private int currentTotalLevels;
    private static readonly ILogger log = Debug.unityLogger;

    public UIButton MainMenuButton
    {
      get
      {
        return this.mainMenuButtonContainer.Button;
      }
    }

    public UIButton HelpButton
    {
      get
      {
        return this.helpButtonContainer.Button;
      }
    }

    public UIButton SettingsButton
    {
      get
      {
        return this.settingsButtonContainer.Button;
      }
    }

    public UIButton AchievementsButton
    {
      get
      {
        return this.achievementsButtonContainer.Button;
      }
    }

    public UIButton PrevButton
    {
      get
      {
        return this.prevButtonContainer.Button;
      }
    }

    public UIButton NextButton
    {
      get
      {
        return this.nextButtonContainer.Button;
      }
    }

    private void Start()
    {
      // Shows an empty bar reading 0 / 1; with total 1 the counter text is hidden because total >
      // 1 is false.
      this.ShowTotalLevelsProgress(0, 1, false);
    }

    public void AdjustPanels()
    {
      this.panelLayout.UpdateLayout(false);
    }

    /// <summary>
    /// All four tweens are inserted at time zero, so they run together. The progress group's alpha
    /// is zeroed now, at setup, not at play time, so it stays invisible until the caller plays the
    /// paused sequence.
    /// </summary>
    public Sequence SetupAnimIn()
    {
      Sequence s = DOTween.Sequence();
      s.Insert(0.0f, this.panelSpecialItems.DoMoveIn());
      s.Insert(0.0f, this.panelScore.DoMoveIn());
      s.Insert(0.0f, this.panelBonusItems.DoMoveIn());
      this.progressCanvasGroup.alpha = 0.0f;
      s.Insert(0.0f, this.progressCanvasGroup.DOFade(1f, this.progressFadeInDuration));
      s.Pause();
      return s;
    }

    public void FadeOut(Action onComplete)
    {
      this.canvasGroup.DOFade(0.0f, this.duration).OnComplete(() => onComplete?.Invoke());
    }

    /// <summary>
    /// Unlimited mode hides the bonus and special item panels. This also turns
    /// ShowTotalSpecialItemsFound and ShowTotalBonusItemsFound into no-ops, since both check
    /// isActiveAndEnabled.
    /// </summary>
    public void Setup(bool isUnlimitedMode, bool isCollectorsEdition)
    {
      this.panelBonusItems.gameObject.SetActive(!isUnlimitedMode);
      this.panelSpecialItems.gameObject.SetActive(!isUnlimitedMode);
      this.achievementsButtonContainer.SetActive(isCollectorsEdition);
    }

    public void SetupGroups(int availableCount)
    {
      this.totalGroups = this.mapLayout.GetTotalGroups(availableCount);
      log.Log(LogType.Log, string.Format("totalGroups {0} available {1}", this.totalGroups, availableCount));
    }

    public bool GetHasGroup(int mapGroup)
    {
      return this.groups.ContainsKey(mapGroup);
    }

    public void ShowGroup(int mapGroup, Action<Transform> restoreAction)
    {
      RectTransform group = this.groups[mapGroup];
      // Putting the group back at the origin undoes any slide left by ShowPrevGroup or
      // ShowNextGroup before its children are handed to restoreAction.
      group.anchoredPosition3D = Vector3.zero;
      for (int i = 0; i < group.childCount; ++i)
      {
        restoreAction?.Invoke(group.GetChild(i));
      }
      this.ShowGroupCount(mapGroup);
    }

    public void ShowGroupCount(int mapGroup)
    {
      // mapGroup is zero-based but shown one-based, so group 0 of 3 reads "1 / 3".
      this.groupsCount.text = string.Format("{0} / {1}", mapGroup + 1, this.totalGroups);
    }

    public void CreateGroup(int mapGroup, Func<int, Transform, RectTransform> instantiateFunc)
    {
      GameObject go = new GameObject(string.Format("group{0}", mapGroup), typeof(RectTransform));
      // The group is parented under scenes and registered before any child is created, so
      // GetHasGroup is already true while instantiateFunc runs.
      go.transform.SetParent(this.scenes);
      RectTransform rt = go.GetComponent<RectTransform>();
      rt.SetReset();
      rt.SetStretchStretch();
      this.groups.Add(mapGroup, rt);
      List<RectTransform> controls = new List<RectTransform>();
      foreach (MapLayoutInfo mapLayoutInfo in this.mapLayout.MapLayoutInfos.Where(info => info.Group == mapGroup))
      {
        // The index passed on is the entry's position in the whole MapLayoutInfos list, not its
        // position within this group.
        int layoutIndex = this.mapLayout.MapLayoutInfos.IndexOf(mapLayoutInfo);
        RectTransform rectTransform = instantiateFunc?.Invoke(layoutIndex, go.transform);
        // A null from instantiateFunc, or no function at all, adds nothing, so only controls that
        // were created reach LayoutGroup.
        if (rectTransform != null)
          controls.Add(rectTransform);
      }
      this.mapLayout.LayoutGroup(controls);
    }

    public void UpdateGroupButtons(int mapGroup)
    {
      // With totalGroups 3: group 0 gives Prev off and Next on, group 1 both on, and group 2 Prev
      // on and Next off.
      this.PrevButton.interactable = mapGroup > 0;
      this.NextButton.interactable = mapGroup < this.totalGroups - 1;
    }

    public void ShowPrevGroup(int mapGroup, Action onCompleted)
    {
      RectTransform group = this.groups[mapGroup];
      Rect rect = this.uiCanvas.Rect;
      // Half the canvas width plus the part of the group left of its pivot is enough to clear the
      // screen. For a 1920-wide canvas and a 1920-wide group with pivot 0.5, that is 960 + 960 =
      // 1920.
      float offscreenX = rect.width * 0.5f + group.rect.width * group.pivot.x;
      Vector3 anchoredPosition3D = group.anchoredPosition3D;
      Vector3 position = new Vector3(offscreenX, anchoredPosition3D.y, anchoredPosition3D.z);
      // The previous group slides out to the right, to positive X; y and z are kept.
      group.DOAnchorPos3D(position, this.groupDuration).OnComplete(() => onCompleted());
    }

    public void ShowNextGroup(int mapGroup, Action onCompleted)
    {
      RectTransform group = this.groups[mapGroup];
      Rect rect = this.uiCanvas.Rect;
      float offscreenX = rect.width * 0.5f + group.rect.width * group.pivot.x;
      Vector3 anchoredPosition3D = group.anchoredPosition3D;
      Vector3 position = new Vector3(-offscreenX, anchoredPosition3D.y, anchoredPosition3D.z);
      // The next group slides out to the left, using the same distance negated.
      group.DOAnchorPos3D(position, this.groupDuration).OnComplete(() => onCompleted());
    }

    public void ShowTotalLevelsProgress(int count, int total, bool animate = false)
    {
      // The counter text is hidden whenever total is 1 or less; the bar still updates.
      this.totalLevels.gameObject.SetActive(total > 1);
      // The old count is captured before it is overwritten, so the animated label runs from it.
      // Going from 4 to 7 out of 10, the text counts 4 / 10 up to 7 / 10 while the bar tweens to
      // 0.7.
      int displayCount = this.currentTotalLevels;
      this.currentTotalLevels = count;
      float fillAmount = (float) count / total;
      if (animate)
      {
        // The tween drives only the captured local; OnUpdate rewrites the label from it on every
        // step.
        DOTween.To(() => displayCount, x => displayCount = x, count, this.updateDuration).OnUpdate(() => this.totalLevels.text = string.Format("{0} / {1}", displayCount, total));
        this.progress.DOFillAmount(fillAmount, this.fillDuration);
      }
      else
      {
        this.totalLevels.text = string.Format("{0} / {1}", count, total);
        this.progress.fillAmount = fillAmount;
      }
    }

    public void ShowTotalScore(int newScore)
    {
      this.panelScore.ShowScore(newScore);
    }

    public void ShowTotalSpecialItemsFound(int specialItemCount, int maxSpecialItemsInScene)
    {
      // The panel is skipped while inactive, which is the case in unlimited mode.
      if (!this.panelSpecialItems.isActiveAndEnabled)
        return;
      this.panelSpecialItems.ShowSpecialItems(specialItemCount, maxSpecialItemsInScene);
    }

    public void ShowTotalBonusItemsFound(int bonusItemCount, int maxBonusItemsInScene)
    {
      if (!this.panelBonusItems.isActiveAndEnabled)
        return;
      this.panelBonusItems.ShowBonusItems(bonusItemCount, maxBonusItemsInScene);
    }

    public void HideButtons()
    {
      this.buttonsSlideOut.Hide();
    }

    public void ShowButtons()
    {
      this.buttonsSlideOut.Show();
    }
  }
}
