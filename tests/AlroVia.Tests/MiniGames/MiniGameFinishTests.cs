using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.MiniGames.Solitaire;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>
    /// J13: the shared finish, on a solitaire level of a scene played to the end: the completion
    /// dialog counts up the previous, new and total score, and closing it records the level.
    /// </summary>
    public class MiniGameFinishTests : MiniGameTest
    {
        [Fact]
        public void ACompletedLevelShowsPreviousNewAndTotalScoreAndRecordsTheBest()
        {
            var mode = ScriptableObject.CreateInstance<GameMode>();
            mode.name = "solitaire";
            GameManager.LoadGreetings("scene1", "State", new SceneLevelInfo { GameMode = mode }, null, null, null, null);
            Progress.OnGameModeComplete("scene1", "solitaire", 0, Scene.PlayerProfiles.GetPlayerProfileDataPath(), 0, 300, 0, false, false);
            Progress.TotalScore = 200;

            SolitaireTests.Layout(GameManager);
            var tableau = SolitaireTests.Table(MiniGameView<RoadTrip.Views.Solitaire>(), Prefab<Card>("Card"));
            Play();
            Settle();

            var cards = tableau.Cards;
            Assert.Equal(new[] { CardRank.Six, CardRank.Seven, CardRank.Five }, cards.ConvertAll(card => card.Rank));
            foreach (var index in new[] { 2, 0, 1 })
            {
                ClickOn(cards[index]);
                Settle();
            }
            EngineLoop.Run(60);

            // 100, 150 and 200 for the run, 25 for each reserve card left.
            var dialog = Shown<RoadTrip.Views.DialogMiniGameComplete>();
            Assert.Equal(new[] { "300", "500", "700" }, new[] { Text(dialog, "Previous"), Text(dialog, "Now"), Text(dialog, "Total") });
            Assert.True(Named<RectTransform>(dialog, "NewBest").gameObject.activeSelf);

            Close<RoadTrip.Views.DialogMiniGameComplete>();
            Assert.Equal(500, Progress.GetPlayerLevelProgress("scene1", 0).Score);
            Assert.Equal(700, Progress.TotalScore);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("postcard").isLoaded, 100));
        }
    }
}
