/*
 * A serializable saved card that adds position, sort order and face-up state to the suit, rank and
 * type held by the base class.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	[Serializable]
	public class CardInfo : CardInfoBase
	{
		[SerializeField]
		private Vector3 transform;

		[SerializeField]
		private int order;

		[SerializeField]
		private bool isFaceUp;

		public Vector3 Transform
		{
			get { return transform; }
			set { transform = value; }
		}

		public bool IsFaceUp
		{
			get { return isFaceUp; }
			set { isFaceUp = value; }
		}

		public int Order
		{
			get { return order; }
			set { order = value; }
		}
	}
}
