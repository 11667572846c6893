namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// What a match rule reads from a card.
	/// </summary>
	public interface ICard
	{
		bool IsLocked { get; }

		bool IsJoker { get; }

		CardRank Rank { get; }
	}
}
