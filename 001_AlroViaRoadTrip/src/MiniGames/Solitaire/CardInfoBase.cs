/*
 * A serializable suit, rank and card type with read-write properties; the fields are protected so
 * subclasses such as CardInfo can reach them.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	[Serializable]
	public class CardInfoBase : ICardBase
	{
		[SerializeField]
		protected CardSuits suit;

		[SerializeField]
		protected CardRank rank;

		[SerializeField]
		protected CardTypes cardType;
		
		public CardSuits Suit
		{
			get { return suit; }
			set { suit = value; }
		}

		public CardRank Rank
		{
			get { return rank; }
			set { rank = value; }
		}

		public CardTypes CardType
		{
			get { return cardType; }
			set { cardType = value; }
		}
	}
}
