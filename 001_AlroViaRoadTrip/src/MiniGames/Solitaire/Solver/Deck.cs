using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.GameKit.Collections;

namespace AlroVia.RoadTrip.MiniGames.Solitaire.Solver
{
    //Solver is able to recreate the deck and shuffle it from a seed.
    public class Deck
    {
        private List<DeckInfo> shuffledDeck;

        private readonly List<DeckInfo> deck;
        
        private int Id { get; set; }

        public int Seed { get; private set; }
        
        public Deck(CardDeck cardDeck)
        {
            deck = cardDeck.CreateDeck().ToList();
        }
        
        public void Shuffle(int seed)
        {
            // The same seed and base deck always give the same shuffle, so a layout can be rebuilt
            // from its Seed.
            var random = new Random(seed);
            shuffledDeck = deck.Shuffle(random).ToList();
            Seed = seed;
            
            // Id is a hash of the order right after the shuffle. Later deals do not change it.
            Id = GetHashCode();
        }

        /// <summary>
        /// Removes and returns the first card in shuffle order matching the constraints. Any means
        /// no constraint. It throws if nothing matches, including an empty deck.
        /// </summary>
        public DeckInfo DealCard(CardSuits suit, CardRank rank)
        {
            DeckInfo deckInfo;
            
            if (suit == CardSuits.Any)
            {
                //No criteria.
                if (rank == CardRank.Any)
                {
                    //Take the first card.
                    deckInfo = shuffledDeck.First();
                    shuffledDeck.Remove(deckInfo); //Remove it from the deck.
                }
                else
                {
                    //With criteria for rank.
                    deckInfo = shuffledDeck.First(info => info.Rank == rank); //Find the matching card.
                    shuffledDeck.Remove(deckInfo); //Remove it from the deck.
                }
            }
            else
            {
                if (rank == CardRank.Any)
                {
                    //Find the matching card only from suit only.
                    deckInfo = shuffledDeck.First(info => info.Suits == suit);
                    shuffledDeck.Remove(deckInfo); //Remove it from the deck.
                }
                else
                {
                    //Find matching card from both.
                    deckInfo = shuffledDeck.First(info => info.Suits == suit && info.Rank == rank);
                    shuffledDeck.Remove(deckInfo); //Remove it from the deck.
                }
            }

            return deckInfo;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Deck))
            {
                return false;
            }

            if (((Deck)obj).shuffledDeck.Count != shuffledDeck.Count)
            {
                return false;
            }
            
            // Two decks are equal when the remaining counts match and the hashes of their original
            // shuffles match. Hash collisions can make different shuffles equal.
            return ((Deck)obj).Id.Equals(Id);
        }

        public override int GetHashCode()
        {
            // Order-sensitive hash: hash = hash * 23 + item, starting at 17, wrapping on overflow.
            // Throws if Shuffle was never called.
            var hash = 17;
            for (var c = 0; c < shuffledDeck.Count; c++)
            {
                hash = hash * 23 + shuffledDeck[c].GetHashCode();
            }

            return hash;
        }
    }
}
