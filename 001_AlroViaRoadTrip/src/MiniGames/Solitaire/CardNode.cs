/*
 * Links a Card to the nodes above and below it; both lists stay null until assigned.
 */
using System.Collections.Generic;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	public class CardNode
	{
		public Card Card { get; set; }

		public List<CardNode> NodesAbove { get; set; }

		public List<CardNode> NodesBelow { get; set; }
	}
}
