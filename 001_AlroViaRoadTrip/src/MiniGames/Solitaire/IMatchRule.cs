namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// Decides whether a card can go onto the foundation card.
	/// </summary>
	public interface IMatchRule
	{
		bool GetIsMatch(ICard foundation, ICard other);
	}
}
