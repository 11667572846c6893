namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// The information about a deck of cards.
	/// </summary>
	public struct DeckInfo
	{
		public CardSuits Suits { get; set; }
		public CardRank Rank { get; set; }

		public override int GetHashCode()
		{
			// Product of enum values, so different cards can share a hash, and any zero value
			// hashes to 0.
			return (int) Suits * (int) Rank;
		}

		public override string ToString()
		{
			return $"{Suits} - {Rank}";
		}
	}
}
