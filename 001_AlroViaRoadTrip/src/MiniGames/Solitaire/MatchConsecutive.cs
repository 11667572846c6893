/*
 * Match rule where either card being locked refuses the match before jokers are checked. Jokers
 * match anything, ace and king wrap around, and otherwise the ranks' underlying values must differ
 * by exactly one.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	[CreateAssetMenu(fileName = "match_consecutive", menuName = "AlroVia.RoadTrip/Solitaire/MatchRule Consecutive")]
	public class MatchConsecutive : MatchRuleBase
	{
		public override bool GetIsMatch(ICard foundation, ICard other)
		{
			if (foundation.IsLocked || other.IsLocked)
			{
				return false;
			}

			if (foundation.IsJoker || other.IsJoker)
			{
				return true;
			}

			if (other.Rank == CardRank.Ace && foundation.Rank == CardRank.King)
			{
				return true;
			}

			if (other.Rank == CardRank.King && foundation.Rank == CardRank.Ace)
			{
				return true;
			}

			int difference = Mathf.Abs(other.Rank - foundation.Rank);
			return difference == 1;
		}
	}
}
