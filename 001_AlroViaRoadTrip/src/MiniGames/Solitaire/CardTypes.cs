namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// A normal card, or a joker that matches any card.
	/// </summary>
	public enum CardTypes
	{
		Normal,
		Joker
	}
}
