using System.Linq;
using AlroVia.RoadTrip.MiniGames.Solitaire;
using UnityEngine;
using Xunit;
using SolverCard = AlroVia.RoadTrip.MiniGames.Solitaire.Solver.Card;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>
    /// J29: the solitaire layout loaded through GameManager (a Five over a Six and a Seven, a Four
    /// on the wastepile, two reserve cards) solved, and the consecutive-rank rule.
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
