using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.MiniGames.Solitaire;
using AlroVia.RoadTrip.Views;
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

            var layout = SolitaireTests.Layout(GameManager);
            var view = MiniGameView<RoadTrip.Views.Solitaire>();
            Set(view, "panelSolitaireTime", Counter<PanelSolitaireTime>(view, "Time"), "panelSolitaireMinScore",
                Counter<PanelSolitaireMinScore>(view, "MinScore"), "panelRemain", Counter<PanelMiniGame>(view, "Remain"),
                "undoButtonContainer", ButtonIn(view, "Undo"));
            var tableau = Add<Tableau>("Tableau");
            var reserve = Add<Reserve>("Reserve");
            var wastepile = Add<Wastepile>("Wastepile");
            reserve.transform.position = new Vector3(-2f, -3f);
            wastepile.transform.position = new Vector3(2f, -3f);
            Set(tableau, "wastepile", wastepile, "reserve", reserve, "moveDuration", 0.1f, "moveDelay", 0.05f, "flipDuration", 0.1f,
                "stepDelay", 0.05f, "matchScore", 100, "comboBonusInc", 50);
            Set(reserve, "wastepile", wastepile, "tableau", tableau, "moveDuration", 0.1f, "flipDuration", 0.1f,
                "scaleDuration", 0.1f, "countDelay", 0.1f, "spacing", 0.2f, "remainScore", 25);
            Set(wastepile, "reserve", reserve, "flipDuration", 0.1f, "moveDuration", 0.1f);
            Add<RoadTrip.Controllers.Solitaire>("Solitaire", null, "solitaireView", view, "cardDeck", SolitaireTests.Deck(),
                "cardPrefab", CardPrefab(), "tableau", tableau, "reserve", reserve, "wastepile", wastepile);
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

            CloseDialog<RoadTrip.Views.DialogMiniGameComplete>();
            Assert.Equal(500, Progress.GetPlayerLevelProgress("scene1", 0).Score);
            Assert.Equal(700, Progress.TotalScore);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("postcard").isLoaded, 100));
        }

        private Card CardPrefab()
        {
            var card = Prefab<Card>("Card");
            card.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.4f);
            return Set(card, "shadowSpriteRenderer", SpriteIn(card, "Shadow"), "rankSpriteRenderer", SpriteIn(card, "Rank"),
                "suitSpriteRenderer", SpriteIn(card, "Suit"), "backSpriteRenderer", SpriteIn(card, "Back"),
                "hintSpriteRenderer", SpriteIn(card, "Hint"), "orderMultiplier", 10, "shakeDuration", 0.1f);
        }
    }
}
