/*
 * Plays the end-of-scene results as one paused DOTween sequence. UpdateValues resets every text to
 * "-" and hides the new-best badges. It then appends one step per result, so bonuses, times,
 * scores, the total and the found items count up or pop in one after another, with updateDelay
 * gaps between them. Each count-up tween animates a local number from zero and writes it through a
 * formatting property on every update. The caller must play the returned sequence, and every built
 * sequence is kept so OnDestroy can kill any that are still active.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class DialogSceneComplete : Dialog
    {
        private readonly Color transparentWhite = new(1, 1, 1, 0);
        private GameObject raysFx;
        /// <summary>
        /// Holds every sequence returned by UpdateValues so OnDestroy can kill them; entries are
        /// never removed.
        /// </summary>
        private readonly List<Sequence> sequences = new();

        [SerializeField]
        private GameObject particlePrefab;

        [Header("Items")]
        [SerializeField]
        private GameObject itemsPanel;
        // All found texts
        [SerializeField]
        private TextMeshProUGUI specialItemsAllFound;
        [SerializeField]
        private TextMeshProUGUI bonusItemsAllFound;
        [SerializeField]
        private List<Image> specialItemsFilled;
        [SerializeField]
        private List<Image> bonusItemsFilled;

        [Header("Bonus")]
        [SerializeField]
        private TextMeshProUGUI hintBonus;
        /// <summary>
        /// These properties only have setters. N0 formats with group separators and no decimals
        /// under the current culture, so 12345 becomes 12,345.
        /// </summary>
        private int HintBonusValue { set { hintBonus.text = $"{value:N0}"; } }
        [SerializeField]
        private TextMeshProUGUI timeBonus;
        private int TimeBonusValue { set { timeBonus.text = $"{value:N0}"; } }
        [SerializeField]
        private TextMeshProUGUI accuracyBonus;
        private int AccuracyBonusValue { set { accuracyBonus.text = $"{value:N0}"; } }
        [Header("Time & Score")]
        // Time
        [SerializeField]
        private TextMeshProUGUI timePrevious;
        /// <summary>
        /// Time values go through GetTime instead of N0, so the same count-up tween shows minutes
        /// and seconds.
        /// </summary>
        private float TimePreviousValue { set { timePrevious.text = GetTime(value); } }
        [SerializeField]
        private TextMeshProUGUI timeNow;
        private float TimeNowValue { set { timeNow.text = GetTime(value); } }
        // Score
        [SerializeField]
        private TextMeshProUGUI scorePrevious;
        private int ScorePreviousValue { set { scorePrevious.text = $"{value:N0}"; } }
        [SerializeField]
        private TextMeshProUGUI scoreNow;
        private int ScoreNowValue { set { scoreNow.text = $"{value:N0}"; } }
        // New Values
        [SerializeField]
        private RectTransform newBestTime;
        [SerializeField]
        private RectTransform newBestScore;

        [Header("Total Score")]
        [SerializeField]
        private TextMeshProUGUI totalScore;
        private int TotalScoreValue { set { totalScore.text = $"{value:N0}"; } }

        [Header("Timing")]
        [SerializeField, Range(0, 5)]
        private float updateDuration;
        /// <summary>
        /// Sets the pause added after most steps; after a new-best badge it is added twice.
        /// </summary>
        [SerializeField, Range(0, 5)]
        private float updateDelay;
        /// <summary>
        /// Applies to the whole sequence timeline in UpdateValues, not to each inner tween.
        /// </summary>
        [SerializeField]
        private Ease easing;

        /// <summary>
        /// Kills sequences that are still active so their update callbacks stop writing into texts
        /// that are being destroyed; the null-conditional skips null entries.
        /// </summary>
        private void OnDestroy()
        {
            foreach(Sequence sequence in sequences)
            {
                if (sequence?.active == true)
                {
                    sequence.Kill();
                }
            }
        }

        /// <summary>
        /// Converts seconds to MM:SS by truncating, so 125.7 gives m = 2 and s = 5, shown as
        /// "02:05". Minutes are capped at 59, so 4000 seconds shows "59:40". The mspace tag gives
        /// every character the same width, so the text does not shift while the digits count.
        /// </summary>
        private string GetTime(float t)
        {
            int m = Mathf.Min(59, (int)t / 60);
            int s = (int)t % 60;
            return $"<mspace=20>{m:D2}:{s:D2}</mspace>";
        }

        /// <summary>
        /// Builds and returns a paused sequence; nothing animates until the caller plays it.
        /// Passing -1 for timePreviousValue or scorePreviousValue means there is no previous
        /// record: that row keeps its "-" and its new-best badge is not shown.
        /// </summary>
        public Sequence UpdateValues(int hintBonusValue, int timeBonusValue, int accuracyBonusValue, 
            float timePreviousValue, float timeNowValue, int scorePreviousValue, int scoreNowValue, int totalScoreValue,
            int specialItemCount, int bonusItemCount, bool isHintUsed, bool isHintBonusAvailable, bool isTimeBonusAvailable, 
            bool isItemsAvailable, bool isSpecialItemFound, bool isBonusItemFound , bool isSpecialItemAllFound, bool isBonusItemAllFound)
        {
            // Chained assignment resets every value text to a dash, so rows skipped below show "-"
            // instead of stale numbers.
            hintBonus.text = timeBonus.text = accuracyBonus.text = "-";
            timePrevious.text = timeNow.text = "-";
            scorePrevious.text = scoreNow.text = "-";
            totalScore.text = "-";

            newBestTime.gameObject.SetActive(false);
            newBestScore.gameObject.SetActive(false);

            itemsPanel.SetActive(isItemsAvailable);
            specialItemsAllFound.gameObject.SetActive(isSpecialItemAllFound);
            bonusItemsAllFound.gameObject.SetActive(isBonusItemAllFound);

            // The sequence is registered before anything is appended, so OnDestroy can reach it.
            Sequence sequence = DOTween.Sequence();
            sequences.Add(sequence);

            sequence.SetEase(easing);

            // If a hint was used, both the hint and accuracy bonuses are skipped. Otherwise
            // accuracy plays, preceded by the hint bonus when it is available.
            if (!isHintUsed)
            {
                if (isHintBonusAvailable)
                {
                    sequence.Append(ShowHintBonus(hintBonusValue));
                    sequence.AppendInterval(updateDelay);
                }
                sequence.Append(ShowAccuracyBonus(accuracyBonusValue));
                sequence.AppendInterval(updateDelay);
            }

            if (isTimeBonusAvailable)
            {
                sequence.Append(ShowTimeBonus(timeBonusValue));
                sequence.AppendInterval(updateDelay);
            }
            if (timePreviousValue != -1)
            {
                sequence.Append(ShowTimePrevious(timePreviousValue));
                sequence.AppendInterval(updateDelay);
            }
            sequence.Append(ShowTimeNow(timeNowValue));
            sequence.AppendInterval(updateDelay);

            // A lower time is better: previous 90 and now 75 shows the badge, while equal times do
            // not.
            if (timePreviousValue != -1 && timeNowValue < timePreviousValue)
            {
                newBestTime.gameObject.SetActive(true);
                // Scale is zeroed at build time so the badge stays invisible until its step;
                // OutBack briefly overshoots past full size before settling.
                newBestTime.localScale = Vector3.zero;
                var scale = newBestTime.DOScale(Vector3.one, updateDuration);
                scale.SetEase(Ease.OutBack);
                sequence.Append(scale);
                sequence.AppendInterval(updateDelay);
                sequence.AppendInterval(updateDelay);
            }
            
            if (scorePreviousValue != -1)
            {
                sequence.Append(ShowScorePrevious(scorePreviousValue));
                sequence.AppendInterval(updateDelay);
            }
            sequence.Append(ShowScoreNow(scoreNowValue));
            sequence.AppendInterval(updateDelay);

            // A higher score is better, the reverse of the time comparison above.
            if (scorePreviousValue != -1 && scoreNowValue > scorePreviousValue)
            {
                newBestScore.gameObject.SetActive(true);
                newBestScore.localScale = Vector3.zero;
                var scale = newBestScore.DOScale(Vector3.one, updateDuration);
                scale.SetEase(Ease.OutBack);
                sequence.Append(scale);
                sequence.AppendInterval(updateDelay);
                sequence.AppendInterval(updateDelay);
            }

            sequence.Append(ShowTotalScore(totalScoreValue));
            sequence.AppendInterval(updateDelay);

            // The all-found label fades in only when both isSpecialItemAllFound and
            // isSpecialItemFound are true. If only the first is true, the label was already
            // activated above and shows without the fade.
            sequence.Append(ShowSpecialItemFound(specialItemCount));
            if (isSpecialItemAllFound & isSpecialItemFound)
            {
                sequence.Append(ShowSpecialItemsAllFound());
            }
            sequence.AppendInterval(updateDelay);

            sequence.Append(ShowBonusItemFound(bonusItemCount));
            if (isBonusItemAllFound & isBonusItemFound)
            {
                sequence.Append(ShowBonusItemsAllFound());
            }
            sequence.AppendInterval(updateDelay);

            // The pause keeps the sequence from starting on its own, so its timing is left to the
            // caller.
            sequence.Pause();

            return sequence;
        }

        /// <summary>
        /// Shows the first specialItemCount filled images and hides the rest; for example, count 2
        /// with three images activates indices 0 and 1. Each shown image is zeroed and scaled up in
        /// turn, so they pop in one after another. A count of 0 gives an empty sequence.
        /// </summary>
        private Sequence ShowSpecialItemFound(int specialItemCount)
        {
            PlaySfx("rewards");
            var sequence = DOTween.Sequence();
            for (int i = 0; i < specialItemsFilled.Count; i++)
            {
                var item = specialItemsFilled[i];
                item.gameObject.SetActive(i < specialItemCount);
                if (i < specialItemCount)
                {
                    item.rectTransform.localScale = Vector3.zero;
                    sequence.Append(item.rectTransform.DOScale(Vector3.one, updateDuration));
                }
            }
            return sequence;
        }

        /// <summary>
        /// Uses the same pattern as ShowSpecialItemFound, applied to the bonus images.
        /// </summary>
        private Sequence ShowBonusItemFound(int bonusItemCount)
        {
            PlaySfx("rewards");
            var sequence = DOTween.Sequence();
            for (int i = 0; i < bonusItemsFilled.Count; i++)
            {
                var item = bonusItemsFilled[i];
                item.gameObject.SetActive(i < bonusItemCount);
                if (i < bonusItemCount)
                {
                    item.rectTransform.localScale = Vector3.zero;
                    sequence.Append(item.rectTransform.DOScale(Vector3.one, updateDuration));
                }
            }
            return sequence;
        }

        /// <summary>
        /// Alpha is set to zero when the sequence is built, so the label stays invisible until this
        /// fade reaches it.
        /// </summary>
        private Tweener ShowSpecialItemsAllFound()
        {
            specialItemsAllFound.alpha = 0;
            return specialItemsAllFound.DOFade(1f, updateDuration);
        }

        private Tweener ShowBonusItemsAllFound()
        {
            bonusItemsAllFound.alpha = 0;
            return bonusItemsAllFound.DOFade(1f, updateDuration);
        }

        /// <summary>
        /// Tweens a captured local from 0 to value over updateDuration. The setter lambda updates
        /// the local and OnUpdate pushes it to the text, so the label counts up, for example from 0
        /// to 500. The other Show methods for values follow this pattern.
        /// </summary>
        private Tweener ShowHintBonus(int value)
        {
            var currentValue = 0;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    HintBonusValue = currentValue;
                });
        }

        private Tweener ShowAccuracyBonus(int value)
        {
            var currentValue = 0;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    AccuracyBonusValue = currentValue;
                });
        }

        private Tweener ShowTimeBonus(int value)
        {
            var currentValue = 0;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    TimeBonusValue = currentValue;
                });
        }

        /// <summary>
        /// This float version of the count-up routes the time text through GetTime on every update.
        /// </summary>
        private Tweener ShowTimePrevious(float value)
        {
            var currentValue = 0f;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    TimePreviousValue = currentValue;
                });
        }

        private Tweener ShowTimeNow(float value)
        {
            var currentValue = 0f;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    TimeNowValue = currentValue;
                });
        }

        private Tweener ShowScorePrevious(int value)
        {
            var currentValue = 0;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    ScorePreviousValue = currentValue;
                });
        }

        private Tweener ShowScoreNow(int value)
        {
            var currentValue = 0;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    ScoreNowValue = currentValue;
                });
        }

        private Tweener ShowTotalScore(int value)
        {
            var currentValue = 0;
            return DOTween.To(() => currentValue, newValue => currentValue = newValue, value, updateDuration)
                .OnUpdate(() =>
                {
                    TotalScoreValue = currentValue;
                });
        }
  
        /// <summary>
        /// Destroys the rays effect only if it exists and is active in the hierarchy, then runs the
        /// base close logic.
        /// </summary>
        protected override void OnBeforeClose()
        {
            if (raysFx != null && raysFx.activeInHierarchy)
            {
                Destroy(raysFx);
            }
            base.OnBeforeClose();
        }
    }
}
