/*
 * Runs the finale quiz. After the intro animation it shuffles the configured questions and shows
 * them one at a time through a stored enumerator. Each answer adjusts a score that never drops
 * below zero, updates the correct count and shows a result popup. A correct answer moves on to the
 * next question, while a wrong one lets the player try again. When the questions run out, the
 * score is added to the player's total and saved, and a congratulations dialog appears; closing it
 * fades out and returns to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using AlroVia.GameKit.Collections;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.Audio;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers
{
    public class Finale : ControllerBase
    {
        private static readonly ILogger log = Debug.unityLogger;

        [Inject] private DialogMenu dialogMenu;
        [Inject] private DialogNotification dialogNotification;

        [Inject] protected ScoreFloatManager scoreFloatManager;

        [SerializeField] private global::AlroVia.RoadTrip.Views.Finale finaleView;
        [SerializeField] private PopupMiniGame popupMiniGame;

        /// <summary>
        /// Seconds the result popup stays up after it finishes opening, before it is closed.
        /// </summary>
        [SerializeField] [Range(0f, 1f)] private float popupDelay;

        [SerializeField] private int scoreCorrect;
        [SerializeField] private int scoreInCorrect;
        [SerializeField] [Range(0f, 60f)] protected float hintTimer;

        [SerializeField] private List<FinaleQuestionInfo> questionInfos;

        private readonly global::System.Random random = new global::System.Random();
        /// <summary>
        /// A mutable struct enumerator. It must remain a non-readonly field, because MoveNext on a
        /// readonly field or on a copy would not advance the stored position.
        /// </summary>
        private global::System.Collections.Generic.List<global::AlroVia.RoadTrip.Game.FinaleQuestionInfo>.Enumerator enumerator;
        private int score;
        /// <summary>
        /// score, correct and count start at zero and are not reset in this class, so they cover
        /// one run of this component.
        /// </summary>
        private int correct;
        private int count;

        public void Start()
        {
            // Interaction stays off until the first question has finished its show animation.
            finaleView.IsInteractable = false;

            finaleView.MenuButton.onClick.RemoveAllListeners();
            finaleView.MenuButton.onClick.AddListener(OnMenuButtonClicked);

            finaleView.HintButton.onClick.RemoveAllListeners();
            finaleView.HintButton.onClick.AddListener(OnHintButtonClicked);

            finaleView.Setup(OnButtonClicked);
            finaleView.ShowScore(score);
            finaleView.ShowCorrectCount(correct, questionInfos.Count);
            finaleView.ShowQuestionCount(count, questionInfos.Count);
            
            finaleView.StartAnimIn(ShowQuestions);
        }

        private void OnButtonClicked(bool isCorrect)
        {
            log.Log($"correct {isCorrect}");

            // The clamp keeps the total at zero or above; for example, a score of 5 with a delta
            // of -10 becomes 0, not -5.
            var dScore = GetScore(isCorrect);
            score = Mathf.Max(0, score + dScore);

            finaleView.ShowScore(score);
            // The floating score is shown only while the total is positive, so an answer that
            // leaves the total at 0 shows nothing.
            if (score > 0)
            {
                scoreFloatManager.ShowScore(dScore, Vector3.zero);
            }

            if (isCorrect) correct++;
            finaleView.ShowCorrectCount(correct, questionInfos.Count);

            StartCoroutine(ShowPopup(isCorrect, () =>
            {
                finaleView.HintButton.interactable = finaleView.GetCanUseHint();
                // A correct answer hides the question and advances. A wrong one only unlocks the
                // view, so the same question can be answered again.
                if (isCorrect)
                {
                    finaleView.HideQuestion(ShowNextQuestion);
                }
                else
                {
                    finaleView.IsInteractable = true;
                }
            }));
        }

        private int GetScore(bool isCorrect)
        {
            // A correct answer earns scoreCorrect once, plus once more per unit of GetCountRemain;
            // for example, scoreCorrect 10 with a remaining count of 3 gives 40. A wrong answer
            // yields scoreInCorrect as it is.
            return isCorrect ? finaleView.GetCountRemain() * scoreCorrect + scoreCorrect : scoreInCorrect;
        }

        private IEnumerator ShowPopup(bool isCorrect, System.Action onComplete)
        {
            finaleView.IsInteractable = false;

            var translation = LocalizationManager.GetTranslation(isCorrect ? "FINALE_CORRECT" : "FINALE_INCORRECT");
            // The popup is parented next to the finale view and moved to the last sibling, so it
            // draws on top.
            var popup = Instantiate(popupMiniGame, finaleView.transform.parent);
            if (popup != null)
            {
                popup.RectTransform.SetAsLastSibling();
                yield return popup.Open(translation);
            }

            yield return YieldHelpers.EndOfFrame;
            // After the popup's open coroutine finishes, it waits one frame and then popupDelay
            // seconds before closing and invoking the callback.
            yield return YieldHelpers.Get(popupDelay);

            if (popup != null)
            {
                popup.Close();
            }

            onComplete?.Invoke();
        }

        private void ShowQuestions()
        {
            finaleView.IsInteractable = false;
            
            // The enumerator walks a new list built from the shuffled sequence, and each question
            // is taken from it in turn.
            var infos = questionInfos.Shuffle(random).ToList();
            enumerator = infos.GetEnumerator();
            ShowNextQuestion();
        }

        private void ShowNextQuestion()
        {
            if (enumerator.MoveNext())
            {
                finaleView.SetupQuestion(enumerator.Current);
                finaleView.ShowQuestion(() =>
                {
                    finaleView.HintButton.interactable = finaleView.GetCanUseHint();
                    // count goes up only when the question's show animation ends, so the first
                    // question displays as 1.
                    finaleView.ShowQuestionCount(++count, questionInfos.Count);
                    finaleView.IsInteractable = true;
                });
            }
            else
            {
                log.Log("FINALE COMPLETE!");
                OnComplete();
            }
        }

        private void OnComplete()
        {
            finaleView.IsInteractable = false;
            
            // Progress is saved before the congratulations dialog opens, so the added score is
            // stored before any further interaction.
            playerProgress.TotalScore += score;
            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

            dialogNotification.Load();
            dialogNotification
                .SetTitle(LocalizationManager.GetTranslation("CONGRATULATIONS"))
                .SetBody(LocalizationManager.GetTranslation("FINALE_CONGRATULATIONS"));
            dialogNotification.OnAfterClose(dialog =>
            {
                finaleView.FadeOut(() =>
                {
                    gameManager.LoadMainMenu(gameManager.UnloadFinale);
                });
            });
            dialogNotification.Open();
        }

        private void OnHintButtonClicked()
        {
            finaleView.RemoveIncorrectAnswer();
            // Each hint removes one incorrect answer. GetCanUseHint is passed as a method, not as
            // its current value.
            finaleView.ShowHint(hintTimer, finaleView.GetCanUseHint);
        }

        private void OnMenuButtonClicked()
        {
            finaleView.IsInteractable = false;
            dialogMenu.Load();
            dialogMenu
                .SetEnableMapButton(false)
                .SetOnReturnToMainMenu(ReturnToMainMenu);
            dialogMenu.OnAfterClose(options =>
            {
                finaleView.IsInteractable = true;
            });
            dialogMenu.Open();
        }

        /// <summary>
        /// Plays a click, locks the view, then fades out and loads the main menu, unloading the
        /// finale.
        /// </summary>
        private void ReturnToMainMenu(bool isSkipped)
        {
            sfxPlayer.Play("click");
            finaleView.IsInteractable = false;
            finaleView.FadeOut(() =>
            {
                gameManager.LoadMainMenu(gameManager.UnloadFinale);
            });
        }
    }
}
