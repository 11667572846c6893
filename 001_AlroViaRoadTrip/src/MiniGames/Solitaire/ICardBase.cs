namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// The card asked for when dealing: suit, rank and type.
	/// </summary>
	public interface ICardBase
	{
		CardSuits Suit { get; }

		CardRank Rank { get; }

		CardTypes CardType { get; }
	}
}
