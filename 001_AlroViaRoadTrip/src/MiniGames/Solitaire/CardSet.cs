/*
 * Per-suit asset holding the suit id, the suit sprite and rank entries that each carry their own
 * rank sprite. CardDeck builds its deck and finds sprites from these sets.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	[CreateAssetMenu(menuName = "AlroVia.RoadTrip/Solitaire/CardSet", fileName = "Assets/Resources/MiniGames/Solitaire/suit")]
	public class CardSet : ScriptableObject
	{
		[SerializeField]
		private CardSuits suit;
		public CardSuits Suit { get { return suit; } }

		[SerializeField]
		private Sprite sprite;
		public Sprite Sprite { get { return sprite; } }

		[SerializeField]
		private CardSetInfo[] ranks;
		public CardSetInfo[] Ranks { get { return ranks; } }
	}

	[System.Serializable]
	public class CardSetInfo
	{
		[SerializeField]
		private Sprite sprite;
		
		[SerializeField]
		private CardRank rank;
		public CardRank Rank { get { return rank; } }

		public Sprite RankSprite { get { return sprite; } }
	}
}
