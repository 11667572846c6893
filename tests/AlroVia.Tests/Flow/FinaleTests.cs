using System;
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests.Flow
{
    /// <summary>J23: the finale quiz, its scoring and its hand-back to the main menu.</summary>
    public class FinaleTests : FlowTest
    {
        private Finale view;

        public FinaleTests()
        {
            Screen("finale", root =>
            {
                view = Build<Finale>(root);
                Set(view, "answers", Enumerable.Range(0, 3).Select(i => Build<FinaleAnswer>(view.transform, "answer" + i)).ToArray());
                // Right answers score 100 and wrong ones -50, over two questions.
                Set(Child<RoadTrip.Controllers.Finale>(root, "Finale"), "finaleView", view, "popupMiniGame", Build<PopupMiniGame>(prefabs),
                    "scoreCorrect", 100, "scoreInCorrect", -50, "questionInfos", List(Question("Q1"), Question("Q2")));
            });
            InstallDialogs();
        }

        private static FinaleQuestionInfo Question(string question) =>
            Set((FinaleQuestionInfo)Activator.CreateInstance(typeof(FinaleQuestionInfo), true), "question", question, "answers", new[] { "right", "wrong1", "wrong2" });

        private FinaleAnswer[] Answers => Get<FinaleAnswer[]>(view, "answers");

        private void Answer(bool correct)
        {
            // Only still-clickable answers are chosen, since ruled-out ones are disabled.
            Click(Answers.First(answer => answer.IsCorrect == correct && answer.Button.interactable).Button);
            // After the last question a notification shows instead of the view taking clicks
            // again.
            Assert.True(EngineLoop.RunUntil(() => view.IsInteractable || Shown<DialogNotification>() != null, 300));
        }

        [Fact]
        public void ACorrectAnswerScoresMoreTheFewerAnswersWereRuledOutAndTheTotalIsKept()
        {
            Load("mainMenu");
            Progress.TotalScore = 1000;
            // The main menu is unloaded as the finale loads.
            GameManager.LoadFinale(GameManager.UnloadMainMenu);
            Assert.True(EngineLoop.RunUntil(() => Loaded("finale") && !Loaded("mainMenu") && view.IsInteractable, 300));

            // A wrong answer costs 50 but the score stays at 0; the right one then scores
            // 100 x (1 answer left + 1) + 100 = 300.
            Answer(false);
            Answer(true);
            // The hint rules out a wrong answer, so the right one scores 300 again, not 400.
            Assert.True(view.HintButton.interactable);
            Click(view.HintButton);
            Assert.Equal(1, Answers.Count(answer => !answer.IsCorrect && answer.Button.interactable));
            // The hint disables itself once used.
            Assert.False(view.HintButton.interactable);
            Answer(true);

            Assert.NotNull(Shown<DialogNotification>());
            // 1000 brought in, plus 300 for each question: 1600, and it is on disk.
            Assert.Equal(1600, Saved.TotalScore);
            Close<DialogNotification>();
            Assert.True(EngineLoop.RunUntil(() => Loaded("mainMenu") && !Loaded("finale"), 300));
        }
    }
}
