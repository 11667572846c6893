/*
 * ScriptableObject base that lets match rules exist as assets.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	public abstract class MatchRuleBase : ScriptableObject, IMatchRule
	{
		public abstract bool GetIsMatch(ICard foundation, ICard other);
	}
}
