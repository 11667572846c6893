namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// A card in the solver; Index is its place in the tableau, and in the node graph.
	/// </summary>
	public interface ISolutionCard : ICard
	{
		int Index { get; set; }
	}
}
