namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// Card ranks. Ace to King are consecutive integers, since MatchConsecutive subtracts them; Any
	/// matches every rank when dealing.
	/// </summary>
	public enum CardRank
	{
		Any,
		Ace,
		Two,
		Three,
		Four,
		Five,
		Six,
		Seven,
		Eight,
		Nine,
		Ten,
		Jack,
		Queen,
		King
	}
}
