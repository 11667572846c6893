/*
 * Plain mutable card record for the solver holding suit, rank, type, face and lock state and an
 * index. IsJoker derives from the type, and ToString prints the index, then suit and rank.
 */
namespace AlroVia.RoadTrip.MiniGames.Solitaire.Solver
{
    public class Card : ISolutionCard, ICard, ICardBase
    {
        public CardSuits Suit { get; set; }

        public CardRank Rank { get; set; }

        public CardTypes CardType { get; set; }

        public bool IsFaceUp { get; set; }

        public bool IsLocked { get; set; }

        public bool IsJoker => CardType == CardTypes.Joker;

        public int Index { get; set; }

        public override string ToString()
        {
            return $"{Index}:{Suit} - {Rank}";
        }
    }
}
