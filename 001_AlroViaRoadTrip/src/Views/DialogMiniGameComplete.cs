/*
 * Holds the result dialog's score labels and the new-best badge, and builds their count-up
 * timeline. Setup resets the labels, then chains this order: the previous score if any, this
 * score, the badge when the record is beaten, then the total, each followed by a pause. Every
 * sequence it builds is kept so OnDestroy can stop those still running.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Mini-game result dialog: one paused sequence counting up the previous score, this score and
    /// the running total, as DialogSceneComplete does for scenes.
    /// </summary>
    public class DialogMiniGameComplete : Dialog
    {
        /// <summary>
        /// Each Setup call adds one and nothing removes it; OnDestroy kills those still active, so
        /// no tween writes to labels of a destroyed dialog.
        /// </summary>
        private readonly List<Sequence> sequences = new();

        [Header("Score")]
        [SerializeField]
        private TextMeshProUGUI scorePrevious;
        /// <summary>
        /// Write-only; N0 adds group separators and no decimals, e.g. 12345 shows as "12,345" in an
        /// English culture.
        /// </summary>
        private int ScorePreviousValue { set { scorePrevious.text = $"{value:N0}"; } }
        [SerializeField]
        private TextMeshProUGUI scoreNow;
        private int ScoreNowValue { set { scoreNow.text = $"{value:N0}"; } }
        [SerializeField]
        private RectTransform newBestScore;

        [Header("Total Score")]
        [SerializeField]
        private TextMeshProUGUI totalScore;
        private int TotalScoreValue { set { totalScore.text = $"{value:N0}"; } }

        [Header("Timing")]
        [SerializeField, Range(0, 5)]
        private float updateDuration;
        [SerializeField, Range(0, 5)]
        private float updateDelay;
        [SerializeField]
        private Ease easing;

        private void OnDestroy()
        {
            foreach (Sequence sequence in sequences)
            {
                // Skips null entries and sequences already finished or killed, which DOTween marks
                // inactive.
                if (sequence?.active == true)
                {
                    sequence.Kill();
                }
            }
        }

        /// <summary>
        /// Every value shows "-" until its tween first updates it. A previous score of -1 means
        /// there is no earlier record. The sequence is returned paused, and the caller must play it.
        /// </summary>
        public Sequence Setup(int scorePreviousValue, int scoreNowValue, int totalScoreValue)
        {
            scorePrevious.text = scoreNow.text = "-";
            totalScore.text = "-";

            newBestScore.gameObject.SetActive(false);

            Sequence sequence = DOTween.Sequence();
            sequences.Add(sequence);

            // The ease applies to the whole sequence's timeline, on top of each tween's own ease.
            sequence.SetEase(easing);

            // With no record, the previous label stays "-" and no time is spent on it.
            if (scorePreviousValue != -1)
            {
                sequence.Append(ShowScorePrevious(scorePreviousValue));
                sequence.AppendInterval(updateDelay);
            }
            sequence.Append(ShowScoreNow(scoreNowValue));
            sequence.AppendInterval(updateDelay);

            // Only a strictly higher score counts, e.g. previous 500 and now 500 shows no badge.
            if (scorePreviousValue != -1 && scoreNowValue > scorePreviousValue)
            {
                newBestScore.gameObject.SetActive(true);
                // Shrunk at once, even though the sequence is paused, so the active badge stays
                // invisible until its tween grows it.
                newBestScore.localScale = Vector3.zero;
                var scale = newBestScore.DOScale(Vector3.one, updateDuration);
                scale.SetEase(Ease.OutBack);
                sequence.Append(scale);
                sequence.AppendInterval(updateDelay);
                // The two intervals hold the badge on screen for twice the usual pause before the
                // total counts.
                sequence.AppendInterval(updateDelay);
            }

            sequence.Append(ShowTotalScore(totalScoreValue));
            sequence.AppendInterval(updateDelay);

            // Keeps the sequence from playing on its own.
            sequence.Pause();

            return sequence;
        }

        private Tweener ShowScorePrevious(int value)
        {
            // Each counter starts at zero and interpolates as an int; OnUpdate writes each step
            // into the label.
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
    }
}
