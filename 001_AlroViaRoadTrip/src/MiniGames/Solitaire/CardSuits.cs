namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// Card suits; Any matches every suit when dealing.
	/// </summary>
	public enum CardSuits
	{
		Any,
		Hearts,
		Diamonds,
		Clubs,
		Spades
	}
}
