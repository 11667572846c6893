using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.MiniGames.Solitaire;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using SolverCard = AlroVia.RoadTrip.MiniGames.Solitaire.Solver.Card;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>
    /// J29: the solitaire layout loaded through GameManager (a Five over a Six and a Seven, a Four
    /// on the wastepile, two reserve cards) solved, and the consecutive-rank rule; played through
    /// the controller on scene1's first level, a hint, a deal with no play left and a timed goal.
    /// </summary>
    public class SolitaireTests : MiniGameTest
    {
        [Fact]
        public void TheSolverPlaysTheDealInOrderAndTheRuleMatchesConsecutiveRanks()
        {
            var layout = Layout(GameManager);
            var solution = new RoadTrip.MiniGames.Solitaire.Solver.Solver().GetSolution(layout, Deck());

            // Five, Six, Seven: 500 + 550 + 600, and 250 for each reserve card left.
            Assert.Equal(new[] { 2, 0, 1 }, solution.Steps.Select(step => step.Index));
            Assert.True(solution.Steps.All(step => step.IsTableau));
            Assert.Equal(2150, solution.Score);

            var rule = layout.MatchRule;
            Assert.True(rule.GetIsMatch(Card(CardRank.Six), Card(CardRank.Five)));
            Assert.True(rule.GetIsMatch(Card(CardRank.King), Card(CardRank.Ace)));
            Assert.True(rule.GetIsMatch(Card(CardRank.Two), Card(CardRank.Nine, CardTypes.Joker)));
            Assert.False(rule.GetIsMatch(Card(CardRank.Five), Card(CardRank.Seven)));
            Assert.False(rule.GetIsMatch(Card(CardRank.Five), new SolverCard { Rank = CardRank.Six, IsLocked = true }));
        }

        [Fact]
        public void AHintMarksTheFreeCardThatFitsAndADealWithNoPlayLeftReturnsToTheMapSkipped()
        {
            GameManager.LoadGreetings("scene1", "State", new SceneLevelInfo { GameMode = ScriptableObject.CreateInstance<GameMode>() }, null, null, null, null);
            // One reserve card, a King: once it is drawn, the Five no longer fits.
            var layout = Layout(GameManager);
            layout.Reserve.RemoveAt(1);
            layout.FillReserve(CardSuits.Any, CardRank.King);
            var view = MiniGameView<RoadTrip.Views.Solitaire>();
            var tableau = Table(view, Prefab<Card>("Card"));
            Play();
            Settle();

            Click(view.HintButton);
            Assert.Equal(CardRank.Five, tableau.GetSelectedHint().Rank); // the one card on the Four

            ClickOn(Level.transform.GetComponentInChildren<Reserve>().Topmost);
            Assert.Null(tableau.GetSelectedHint());
            Settle();
            Assert.Equal("Out of Moves", Text(Shown<RoadTrip.Views.DialogNotification>(), "Title"));

            Close<RoadTrip.Views.DialogNotification>();
            var progress = Progress.GetPlayerLevelProgress("scene1", 0);
            Assert.Equal((true, 1), (progress.IsSkipped, progress.HintCount));
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("postcard").isLoaded, 100));
        }

        [Fact]
        public void ATimedGoalCountsDownOnceDealtAndRunsOutOfTime()
        {
            GameManager.LoadGreetings("scene1", "State", new SceneLevelInfo { GameMode = ScriptableObject.CreateInstance<GameMode>() }, null, null, null, null);
            Set(Layout(GameManager), "goal", SolitaireLayout.GoalFlag.WithinTime, "timeLimit", 2f);
            var view = MiniGameView<RoadTrip.Views.Solitaire>();
            Table(view, Prefab<Card>("Card"));
            Play();
            Settle();
            Assert.Equal("<mspace=20>00:01</mspace>", Text(view, "TimeCount"));

            EngineLoop.Run(120);
            Assert.Equal("<mspace=20>00:00</mspace>", Text(view, "TimeCount"));
            Assert.Equal("Out of Time", Text(Shown<RoadTrip.Views.DialogNotification>(), "Title"));
            Close<RoadTrip.Views.DialogNotification>();
            Assert.True(Progress.GetPlayerLevelProgress("scene1", 0).IsSkipped);
        }

        [Fact]
        public void ACardStillFlyingToTheWastepileWhenTheTimeRunsOutStopsWhereItIs()
        {
            GameManager.LoadGreetings("scene1", "State", new SceneLevelInfo { GameMode = ScriptableObject.CreateInstance<GameMode>() }, null, null, null, null);
            Set(Layout(GameManager), "goal", SolitaireLayout.GoalFlag.WithinTime, "timeLimit", 1f);
            var tableau = Table(MiniGameView<RoadTrip.Views.Solitaire>(), Prefab<Card>("Card"), 2f);
            Play();
            Settle();

            // The Five goes onto the Four, a two-second flight; the last second runs out on the way.
            var five = tableau.Cards.Single(card => card.Rank == CardRank.Five);
            ClickOn(five);
            Assert.True(EngineLoop.RunUntil(() => Shown<RoadTrip.Views.DialogNotification>() != null, 120));
            // The lost game stops the cards: the Five stays where it was when the time ran out.
            var position = five.transform.position;
            EngineLoop.Run(150);
            Assert.Equal(position, five.transform.position);
        }

        /// <summary>
        /// The solitaire scene as its prefabs hold it: the view's panels, and the three piles and the
        /// controller beside the view, dealing onto card, the card prefab; a discard flies to the
        /// wastepile in moveDuration.
        /// </summary>
        internal static Tableau Table(RoadTrip.Views.Solitaire view, Card card, float moveDuration = 0.1f)
        {
            Set(view, "panelSolitaireTime", Counter<PanelSolitaireTime>(view, "Time"), "panelSolitaireMinScore",
                Counter<PanelSolitaireMinScore>(view, "MinScore"), "panelRemain", Counter<PanelMiniGame>(view, "Remain"),
                "undoButtonContainer", ButtonIn(view, "Undo"));
            var level = view.transform.parent;
            var tableau = Child<Tableau>(level, "Tableau");
            var reserve = Child<Reserve>(level, "Reserve");
            var wastepile = Child<Wastepile>(level, "Wastepile");
            reserve.transform.position = new Vector3(-2f, -3f);
            wastepile.transform.position = new Vector3(2f, -3f);
            Set(tableau, "wastepile", wastepile, "reserve", reserve, "moveDuration", 0.1f, "moveDelay", 0.05f, "flipDuration", 0.1f,
                "stepDelay", 0.05f, "matchScore", 100, "comboBonusInc", 50);
            Set(reserve, "wastepile", wastepile, "tableau", tableau, "moveDuration", 0.1f, "flipDuration", 0.1f,
                "scaleDuration", 0.1f, "countDelay", 0.1f, "spacing", 0.2f, "remainScore", 25);
            Set(wastepile, "reserve", reserve, "flipDuration", 0.1f, "moveDuration", moveDuration);
            card.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.4f);
            // The hint mark is hidden until a hint shows it.
            var hint = SpriteIn(card, "Hint");
            hint.gameObject.SetActive(false);
            Set(card, "shadowSpriteRenderer", SpriteIn(card, "Shadow"), "rankSpriteRenderer", SpriteIn(card, "Rank"),
                "suitSpriteRenderer", SpriteIn(card, "Suit"), "backSpriteRenderer", SpriteIn(card, "Back"),
                "hintSpriteRenderer", hint, "orderMultiplier", 10, "shakeDuration", 0.1f);
            Set(Child<RoadTrip.Controllers.Solitaire>(level, "Solitaire"), "solitaireView", view, "cardDeck", Deck(),
                "cardPrefab", card, "tableau", tableau, "reserve", reserve, "wastepile", wastepile);
            return tableau;
        }

        /// <summary>The layout, with the match rule its asset references.</summary>
        internal static SolitaireLayout Layout(RoadTrip.Game.GameManager gameManager)
        {
            gameManager.ResourcePath = "MiniGames/Solitaire/solitaire_00";
            return Set(gameManager.GetLayoutForSolitaire(), "matchRule", ScriptableObject.CreateInstance<MatchConsecutive>());
        }

        /// <summary>Four suits of Ace to King.</summary>
        internal static CardDeck Deck()
        {
            var suits = new[] { CardSuits.Hearts, CardSuits.Diamonds, CardSuits.Clubs, CardSuits.Spades }.Select(suit =>
                Set(ScriptableObject.CreateInstance<CardSet>(), "suit", suit, "ranks",
                    Enumerable.Range((int)CardRank.Ace, 13).Select(rank => Set(new CardSetInfo(), "rank", (CardRank)rank)).ToArray()));
            return Set(ScriptableObject.CreateInstance<CardDeck>(), "suits", suits.ToList());
        }

        private static SolverCard Card(CardRank rank, CardTypes type = CardTypes.Normal) => new SolverCard { Rank = rank, CardType = type };
    }
}
