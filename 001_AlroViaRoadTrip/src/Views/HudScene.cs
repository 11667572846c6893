/*
 * Drives the in-game heads-up display: it shows and animates the score, time, special-item and
 * bonus-item panels, the hint and menu buttons, the background and the word or silhouette item
 * lists. Callers first configure the panels with the Setup methods, then build the intro animation
 * with SetupAnimIn and play it later with StartAnimIn, and afterwards push updates through the
 * Show methods. Start saves state used later: the timer label's resting position for
 * ShowTimerCountdown and the touchable images for GetIsTouched. The hint and super-hint
 * stopwatches run countdowns that OnPause halts and resumes together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Layout;
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class HudScene : CanvasGroupBehaviour
    {
        /// <summary>
        /// Fully transparent white, so a freshly set background starts invisible and
        /// ShowBackground(true) can fade it in from alpha 0.
        /// </summary>
        private static readonly Color transparentWhite = new Color(1f, 1f, 1f, 0f);

        [SerializeField]
        private Image background;

        [SerializeField]
        private PanelSpecialItems panelSpecialItems;

        [SerializeField]
        private PanelTime panelTime;

        [SerializeField]
        private PanelScore panelScore;

        [SerializeField]
        private PanelBonusItems panelBonusItems;

        [SerializeField]
        private PanelBottom panelBottom;

        [SerializeField]
        private RectTransform clipRect;

        [SerializeField]
        private RectTransform exclusionRect;

        [SerializeField]
        private ItemListWord itemListWord;

        [SerializeField]
        private ItemListSilhouette itemListSilhouette;

        [SerializeField]
        private TextMeshProUGUI itemCountLabel;

        [SerializeField]
        private TextMeshProUGUI timerLabel;

        [SerializeField]
        private UIButtonContainer menuButtonContainer;

        [SerializeField] 
        private UIButtonContainer hintButtonContainer;

        [SerializeField] 
        private UIButtonContainer superHintButtonContainer;

        [SerializeField]
        private PanelLayout panelLayout;
        
        [SerializeField] 
        private StopWatch superHintStopWatch;

        [SerializeField] 
        private StopWatch hintStopWatch;

        public UIButton SuperHintButton => superHintButtonContainer.Button;

        public UIButton HintButton => hintButtonContainer.Button;
        
        public UIButton MenuButton => menuButtonContainer.Button;

        public ItemListWord ItemListWord => itemListWord;

        public ItemListSilhouette ItemListSilhouette => itemListSilhouette;

        private Tweener tweener;
        private int currentScore;
        /// <summary>
        /// Hit areas for GetIsTouched, gathered once in Start from child Images that have
        /// raycastTarget set.
        /// </summary>
        private List<RectTransform> images;
        /// <summary>
        /// Resting anchored position of the timer label, put back after each countdown so the next
        /// one starts from the same place.
        /// </summary>
        private Vector2 timerLabelPos;
        private Camera mainCamera;

        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only Images active at this
        /// moment, so children shown later are never hit-tested by GetIsTouched.
        /// </summary>
        public void Start()
        {
            IsInteractable = false;
            mainCamera = Camera.main;

            if (timerLabel != null)
            {
                timerLabelPos = timerLabel.rectTransform.anchoredPosition;
            }

            images = GetComponentsInChildren<Image>()
                .Where(image => image.raycastTarget)
                .Select(image => image.GetComponent<RectTransform>())
                .ToList();
        }

        public Bounds GetClipBounds() => clipRect.GetWorldBounds();

        public Bounds GetExclusionBounds() => exclusionRect.GetWorldBounds();

        public void SetupBackground(Sprite sprite)
        {
            // A null sprite leaves the previous sprite, colour and active state untouched.
            if (sprite == null)
            {
                return;
            }
            background.sprite = sprite;
            background.color = transparentWhite;
            background.gameObject.SetActive(false);
        }

        public void ShowBackground(bool isEnabled)
        {
            // Activated before the fade so either fade is visible; the completion callback
            // deactivates it again only when fading out.
            background.gameObject.SetActive(true);
            background.DOFade(isEnabled ? 1f : 0f, 0.5f).OnComplete(() =>
            {
                background.gameObject.SetActive(isEnabled);
            });
        }

        public void SetupSpecialItems(int numSpecialItemsFound, int totalSpecialItems, bool isEnabled)
        {
            panelSpecialItems.ShowSpecialItems(numSpecialItemsFound, totalSpecialItems, false);
            panelSpecialItems.gameObject.SetActive(isEnabled);
        }

        public void SetupBonusItems(int numBonusItemsFound, int totalBonusItems, bool isEnabled)
        {
            panelBonusItems.ShowBonusItems(numBonusItemsFound, totalBonusItems, false);
            panelBonusItems.gameObject.SetActive(isEnabled);
        }

        public void SetupTime(float time, bool isEnabled)
        {
            // Minutes are capped at 59 so the display stays two digits; for example, 125 seconds
            // gives 2 and 5, while 3725 seconds gives 59 and 5 (not 62 and 5).
            var min = Mathf.Min(59, (int) (time / 60f));
            var sec = (int) (time % 60f);
            panelTime.ShowTime(min, sec);
            panelTime.gameObject.SetActive(isEnabled);
        }

        public void SetupHint(bool isEnabled)
        {
            hintButtonContainer.SetActive(isEnabled);
        }

        public void SetupSuperHint(bool isEnabled)
        {
            superHintButtonContainer.SetActive(isEnabled);
        }

        /// <summary>
        /// The button stays disabled for t seconds; when the countdown ends, it is enabled only if
        /// the supplied check returns true at that moment.
        /// </summary>
        public void ShowHint(float t, Func<bool> checkIsHintAvailable)
        {
            HintButton.interactable = false;
            hintStopWatch.StartCountdown(t, () =>
            {
                HintButton.interactable = checkIsHintAvailable();
            });
        }

        /// <summary>
        /// Unlike ShowHint, the button is not re-enabled here when the countdown ends; whatever
        /// happens to it then is left to the supplied action.
        /// </summary>
        public void ShowSuperHint(float t, Action checkIsSuperHintAvailable)
        {
            SuperHintButton.interactable = false;
            superHintStopWatch.StartCountdown(t, checkIsSuperHintAvailable);
        }

        public void AdjustPanels()
        {
            panelLayout.UpdateLayout(true);
        }

        /// <summary>
        /// The bottom, score and time panels are inserted at time 0 so they move in together. The
        /// returned sequence is paused, so it does nothing until StartAnimIn is called.
        /// </summary>
        public Sequence SetupAnimIn(SceneMode sceneMode, Action onAnimComplete)
        {
            itemListWord.gameObject.SetActive(sceneMode != SceneMode.Silhouette);
            itemListSilhouette.gameObject.SetActive(sceneMode == SceneMode.Silhouette);

            var sequence = DOTween.Sequence();

            sequence.Insert(0f, panelBottom.DoMoveIn());
            sequence.Insert(0f, panelScore.DoMoveIn());
            sequence.Insert(0f, panelTime.DoMoveIn());

            // Special and bonus panels play one after another once the first three finish, and
            // only if SetupSpecialItems or SetupBonusItems has already left them active.
            if (panelSpecialItems.isActiveAndEnabled)
                sequence.Append(panelSpecialItems.DoMoveIn());
            
            if (panelBonusItems.isActiveAndEnabled)
                sequence.Append(panelBonusItems.DoMoveIn());

            sequence.OnComplete(() => { onAnimComplete(); });
            sequence.Pause();
            return sequence;
        }

        public void StartAnimIn(Sequence sequence)
        {
            sequence.Play();
        }

        /// <summary>
        /// The label slides to y 0 over 2 s and holds for 1 s. It then shrinks to zero scale from 3
        /// s to 4.5 s while fading out from 3 s to 4 s, and the whole sequence uses OutQuad easing.
        /// </summary>
        public void ShowTimerCountdown(int remaining, Action onComplete)
        {
            timerLabel.gameObject.SetActive(true);
            timerLabel.text = string.Format(LocalizationManager.GetTranslation("TIMER_TIME_REMAINING"), remaining);

            var sequence = DOTween.Sequence();
            sequence.SetEase(Ease.OutQuad);
            sequence.Append(timerLabel.rectTransform.DOAnchorPosY(0f, 2f));
            sequence.AppendInterval(1f);
            sequence.Append(timerLabel.rectTransform.DOScale(0f, 1.5f));
            sequence.Insert(3f, timerLabel.DOFade(0f, 1f));
            // Position, alpha and scale are reset before onComplete so the label is ready for the
            // next countdown.
            sequence.OnComplete(() =>
            {
                timerLabel.gameObject.SetActive(false);
                timerLabel.rectTransform.anchoredPosition = timerLabelPos;
                timerLabel.alpha = 1f;
                timerLabel.rectTransform.localScale = Vector3.one;
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// The point is tested in screen space against each image gathered in Start, using the main
        /// camera cached there.
        /// </summary>
        public bool GetIsTouched(Vector3 point)
        {
            for (var i = 0; i < images.Count; i++)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(images[i], point, mainCamera))
                {
                    return true;
                }
            }
            return false;
        }

        public void ShowTime(int min, int sec)
        {
            // Runtime updates go to the panel only while it is active; the special and bonus
            // updates below also pass true to animate, whereas the Setup methods pass false.
            if (panelTime.isActiveAndEnabled)
            {
                panelTime.ShowTime(min, sec);
            }
        }

        public void ShowScore(int newScore)
        {
            panelScore.ShowScore(newScore);
        }

        public void ShowSpecialItemFound(int specialItemCount, int maxSpecialItemsInScene)
        {
            if (panelSpecialItems.isActiveAndEnabled)
            {
                panelSpecialItems.ShowSpecialItems(specialItemCount, maxSpecialItemsInScene, true);
            }
        }

        public void ShowBonusItemFound(int bonusItemCount, int maxBonusItemsInScene)
        {
            if (panelBonusItems.isActiveAndEnabled)
            {
                panelBonusItems.ShowBonusItems(bonusItemCount, maxBonusItemsInScene, true);
            }
        }

        public void ShowItemCount(int itemTotal, int itemCount)
        {
            // Shows how many items remain out of the total, zero-padded; for example, total 12
            // with 3 counted gives "09 / 12".
            itemCountLabel.text = $"{itemTotal - itemCount:00} / {itemTotal:00}";
        }

        public void OnPause(bool isPaused)
        {
            hintStopWatch.Pause(isPaused);
            superHintStopWatch.Pause(isPaused);
        }
    }
}
