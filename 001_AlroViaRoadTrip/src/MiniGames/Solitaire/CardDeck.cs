/*
 * A deck asset built from its card sets. Shuffle rebuilds every suit and rank pair and reorders
 * the pairs with a seeded random, and DealCard then takes matching cards out of that order and
 * looks up their sprites. Each dealt card is removed, so each pair is dealt once per shuffle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.GameKit.Collections;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	[CreateAssetMenu(fileName = "Assets/Resources/MiniGames/Solitaire/deck", menuName = "AlroVia.RoadTrip/Solitaire/Deck")]
	public class CardDeck : ScriptableObject
	{
		[SerializeField]
		private List<CardSet> suits;

		private List<DeckInfo> shuffledDeck = new List<DeckInfo>();

		public void Shuffle(int seed)
		{
			// The Random is seeded from the caller's value, and the earlier shuffled list is
			// replaced.
			var random			= new System.Random(seed);
			List<DeckInfo> deck = CreateDeck().ToList();
			shuffledDeck		= deck.Shuffle(random).ToList();
		}

		public IEnumerable<DeckInfo> CreateDeck()
		{
			// Makes one entry per rank listed in each set, so four sets of 13 ranks give 52
			// entries.
			return suits.SelectMany(suit => suit.Ranks, (suit, cardSetInfo) => new DeckInfo
			{
				Suits = suit.Suit,
				Rank = cardSetInfo.Rank
			});
		}

		public DeckInfo DealCard(CardSuits suit, CardRank rank, out Sprite suitSprite, out Sprite rankSprite)
		{
			suitSprite			= null;
			rankSprite			= null;
			DeckInfo cardToDeal = default;
			// Any acts as a wildcard. The first remaining card in shuffled order that fits is
			// taken, and First throws when no card fits, including when the deck is empty.
			if (suit == CardSuits.Any)
			{
				if (rank == CardRank.Any)
				{
					cardToDeal = shuffledDeck.First();
					shuffledDeck.Remove(cardToDeal);
				}
				else
				{
					cardToDeal = shuffledDeck.First(info => info.Rank == rank);
					shuffledDeck.Remove(cardToDeal);
				}
			}
			else
			{
				if (rank == CardRank.Any)
				{
					cardToDeal = shuffledDeck.First(info => info.Suits == suit);
					shuffledDeck.Remove(cardToDeal);
				}
				else
				{
					cardToDeal = shuffledDeck.First(info => info.Suits == suit && info.Rank == rank);
					shuffledDeck.Remove(cardToDeal);
				}

			}

			GetSprites(cardToDeal.Suits, cardToDeal.Rank, out suitSprite, out rankSprite);

			return cardToDeal;
		}

		private void GetSprites(CardSuits suit, CardRank rank, out Sprite suitSprite, out Sprite rankSprite)
		{
			suitSprite	= null;
			rankSprite	= null;
			// SingleOrDefault throws if two sets share a suit; a missing set or rank leaves that
			// sprite null.
			CardSet cardSet = suits.SingleOrDefault(set => set.Suit == suit);

			if (cardSet != null)
			{
				suitSprite = cardSet.Sprite;
				CardSetInfo cardSetInfo = cardSet.Ranks.SingleOrDefault(info => info.Rank == rank);
				if (cardSetInfo!=null)
				{
					rankSprite = cardSetInfo.RankSprite;
				}
			}
		}
	}
}
