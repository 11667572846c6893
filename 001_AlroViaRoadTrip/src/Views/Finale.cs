/*
 * Runs the view side of a multiple-choice finale. Setup wires every answer button once. Each
 * round, SetupQuestion places the translated answers on the buttons in shuffled order,
 * ShowQuestion scales the board in, and HideQuestion fades it out and re-enables all buttons.
 * Hints work by disabling one wrong answer at a time, gated by GetCanUseHint and re-armed by a
 * countdown stopwatch. The whole board starts hidden in StartAnimIn while the surrounding panels
 * and buttons move in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using AlroVia.GameKit.Collections;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace AlroVia.RoadTrip.Views
{
    public class Finale : UICanvasGroup
    {
        /// <summary>
        /// Shared System.Random used for shuffling answers in SetupQuestion and
        /// RemoveIncorrectAnswer.
        /// </summary>
        private readonly Random random = new Random();
        
        [SerializeField] private UIButtonContainer hintButtonContainer;
        public UIButton HintButton => hintButtonContainer.Button;
        [SerializeField] private UIButtonContainer menuButtonContainer;
        public UIButton MenuButton => menuButtonContainer.Button;
        [SerializeField] private PanelScore panelScore;
        [SerializeField] private PanelFinale panelCorrect;
        [SerializeField] private PanelFinale panelQuestions;
        [SerializeField] private Panel panel;
        [SerializeField] private StopWatch hintStopWatch;
        [SerializeField] private CanvasGroup boardGroup;
        [SerializeField] private TextMeshProUGUI questionLabel;
        [SerializeField] private Image questionImage;
        [SerializeField] private RectTransform questionPanel;
        [SerializeField] private FinaleAnswer[] answers;

        /// <summary>
        /// Removing earlier listeners first means a repeated Setup does not stack handlers. A click
        /// disables that button and reports whether its answer was correct.
        /// </summary>
        public void Setup(Action<bool> onButtonClicked)
        {
            foreach (FinaleAnswer answer in answers)
            {
                answer.Button.onClick.RemoveAllListeners();
                answer.Button.onClick.AddListener(() =>
                {
                    answer.Button.interactable = false;
                    onButtonClicked?.Invoke(answer.IsCorrect);
                });
            }
        }

        /// <summary>
        /// Answers[0] is treated as the correct one: after shuffling, it lands on a random button,
        /// and the others get the remaining translations. questionInfo.Answers needs at least as
        /// many entries as there are buttons.
        /// </summary>
        public void SetupQuestion(FinaleQuestionInfo questionInfo)
        {
            questionLabel.text = I2.Loc.LocalizationManager.GetTranslation(questionInfo.Question);
            questionImage.sprite = questionInfo.Sprite;

            List<FinaleAnswer> finaleAnswers = answers.Shuffle(random).ToList();
            for (int i = 0; i < answers.Length; ++i)
            {
                FinaleAnswer answer = finaleAnswers[i];
                string sAnswer = I2.Loc.LocalizationManager.GetTranslation(questionInfo.Answers[i]);
                answer.Setup(sAnswer, i == 0);
            }
        }

        /// <summary>
        /// Makes the board visible, then scales every answer, the question panel and the image from
        /// zero to full size together. onComplete runs when the longest tween ends.
        /// </summary>
        public void ShowQuestion(Action onComplete)
        {
            boardGroup.alpha = 1;
            Sequence sequence = DOTween.Sequence();
            foreach (FinaleAnswer answer in answers)
            {
                sequence.Insert(0, answer.AnimIn(duration));
            }
            sequence.Insert(0, questionPanel.DOScale(Vector3.one, duration).From(Vector3.zero, true));
            sequence.Insert(0, questionImage.rectTransform.DOScale(Vector3.one, duration).From(Vector3.zero, true));
            sequence.OnComplete(() => onComplete?.Invoke());
        }

        /// <summary>
        /// Re-enables all buttons only after the fade ends, so answers disabled by clicks or hints
        /// stay visibly disabled until the board is hidden.
        /// </summary>
        public void HideQuestion(Action onComplete)
        {
            boardGroup.DOFade(0, duration).OnComplete(() =>
            {
                foreach (FinaleAnswer answer in answers)
                {
                    answer.Button.interactable = true;
                }
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// Counts the clickable buttons and adds one. With 4 buttons and 1 disabled, it returns 4.
        /// </summary>
        public int GetCountRemain()
        {
            return answers.Count(answer => answer.Button.interactable) + 1;
        }

        /// <summary>
        /// True only while at least two wrong answers are still clickable, so a hint always leaves
        /// at least one wrong answer in play.
        /// </summary>
        public bool GetCanUseHint()
        {
            return answers.Count(answer => (!answer.IsCorrect) && answer.Button.interactable) > 1;
        }
        
        /// <summary>
        /// Disables one randomly chosen wrong answer that is still clickable. Call it only when
        /// GetCanUseHint is true, because an empty list makes the index lookup throw.
        /// </summary>
        public void RemoveIncorrectAnswer()
        {
            List<FinaleAnswer> availableAnswers = answers.Where(answer => (!answer.IsCorrect) && answer.Button.interactable)
                                                   .Shuffle(random)
                                                   .ToList();
            int index = UnityEngine.Random.Range(0, availableAnswers.Count);
            availableAnswers[index].Button.interactable = false;
        }
        
        public void OnPause(bool isPaused)
        {
            hintStopWatch.Pause(isPaused);
        }
        
        /// <summary>
        /// Locks the hint button for t seconds. When the countdown ends, the button unlocks only if
        /// checkIsHintAvailable returns true at that moment.
        /// </summary>
        public void ShowHint(float t, Func<bool> checkIsHintAvailable)
        {
            HintButton.interactable = false;
            hintStopWatch.StartCountdown(t, ()=>
            {
                HintButton.interactable = checkIsHintAvailable();
            });
        }

        public void ShowScore(int newScore)
        {
            panelScore.ShowScore(newScore);
        }
       
        public void ShowCorrectCount(int count, int total)
        {
            panelCorrect.ShowCorrect(count, total);
        }

        public void ShowQuestionCount(int count, int total)
        {
            panelQuestions.ShowQuestions(count, total);
        }
        
        /// <summary>
        /// Hides the board first so that only the score panel, the side panel and the two buttons
        /// animate in. ShowQuestion later restores the board.
        /// </summary>
        public void StartAnimIn(Action onComplete)
        {
            boardGroup.alpha = 0;
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, panelScore.DoMoveIn());
            sequence.Insert(0, panel.DoMoveIn());
            sequence.Insert(0, menuButtonContainer.DoScaleIn());
            sequence.Insert(0, hintButtonContainer.DoScaleIn());
            sequence.OnComplete(() => onComplete?.Invoke());
        }

        public void FadeOut(Action onComplete)
        {
            canvasGroup.DOFade(0, duration).OnComplete(() => onComplete?.Invoke());
        }
    }
}
