/*
 * Holds one path through a solitaire layout: the dealt tableau, reserve and foundation cards, a
 * flag per tableau card still in play, the steps taken and the running score. The layout
 * constructor shuffles a Deck by the layout's seed and deals tableau, foundation and reserve cards
 * in that order. GetAvailableSteps offers the active tableau cards that have nothing active above
 * them and that MatchRule accepts on the current foundation card; DoStep or DoReserve then
 * advances the state. The copy constructor shares the dealt cards and the graph and copies only
 * the step list and the flags, so branches diverge without re-dealing.
 */
using C5;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

namespace AlroVia.RoadTrip.MiniGames.Solitaire.Solver
{
	public class Solution
	{
		#region Constructors -----------------
		public Solution()
		{
			// Flags are indexed by tableau position, so positions run from 0 to 51.
			Active = new bool[52];
			Steps = new List<SolutionStep>(52);
		}
		public Solution(SolitaireLayout layout, CardDeck cardDeck) : this()
		{
			Deck = new Deck(cardDeck);
			Deck.Shuffle(layout.Seed);

			CreateTableauCards(layout);
			CreateFoundationCard(layout);
			CreateReserveCards(layout);

			Nodes = new List<GraphNode>();
			foreach (Solitaire.GraphNode node in layout.Nodes)
			{
				Nodes.Add(new GraphNode(node.Index, node.NodesAbove, node.NodesBelow));
			}

			MatchRule = layout.MatchRule;
		}
		public Solution(Solution solution) : this()
		{
			// structures that are immutable we can keep the same reference between solutions
			Deck = solution.Deck;
			MatchRule = solution.MatchRule;
			Tableau = solution.Tableau;
			Reserve = solution.Reserve;
			FoundationCard = solution.FoundationCard;
			InitialFoundationCard = solution.InitialFoundationCard;
			Nodes = solution.Nodes;
			ReserveIndex = solution.ReserveIndex;
			Score = solution.Score;
			ComboBonus = solution.ComboBonus;

			// mutable state that needs to be copied for new solutions
			for (int i = 0; i < solution.Steps.Count; i++)
			{
				Steps.Add(solution.Steps[i]);
			}

			// Steps and Active are copied so that stepping one branch leaves its parent untouched;
			// ByteLength of a bool array equals its length, one byte per flag. IsCompleted is not
			// carried over and starts false.
			Buffer.BlockCopy(solution.Active, 0, Active, 0, Buffer.ByteLength(solution.Active));
		}
		#endregion ---------------------------

		public IMatchRule MatchRule { get; set; }
		public List<ISolutionCard> Tableau { get; set; }
		public List<ISolutionCard> Reserve { get; set; }
		public ISolutionCard InitialFoundationCard { get; set; }
		private ISolutionCard FoundationCard { get; set; }
		public int ReserveIndex { get; private set; }
		public List<GraphNode> Nodes { get; set; }
		private bool[] Active { get; set; }
		public Deck Deck { get; set; }
		public List<SolutionStep> Steps { get; set; }
		public int Score { get; set; }
		private int ComboBonus { get; set; }
		public bool IsCompleted { get; set; }

		/// <summary>
		/// Re-deals every card from the current Deck and marks each tableau card active, so Deck
		/// must be set first. Steps, Score and ReserveIndex are left as they are.
		/// </summary>
		public void Reset(SolitaireLayout layout)
		{
			CreateTableauCards(layout);
			CreateFoundationCard(layout);
			CreateReserveCards(layout);
		}
		public bool GetIsComplete()
		{
			for (int j = 0; j < Tableau.Count; j++)
			{
				ISolutionCard solutionCard = Tableau[j];
				bool isActive = Active[solutionCard.Index];
				if (isActive) return false;
			}

			return true;
		}
		public ISolutionCard GetReserve()
		{
			if (ReserveIndex >= Reserve.Count) return null;

			return Reserve[ReserveIndex];
		}
		/// <summary>
		/// Drawing a reserve card makes it the foundation, records its reserve position and scores
		/// nothing. It resets the combo, so the next play is back to 500.
		/// </summary>
		public void DoReserve(ISolutionCard card)
		{
			Steps.Add(new SolutionStep() { Index = ReserveIndex, IsTableau = false});
			FoundationCard = card;
			ReserveIndex++;
			ComboBonus = 0;
		}
		/// <summary>
		/// A tableau play scores 500 plus a combo that grows by 50 per consecutive play: three
		/// plays in a row give 500, 550 and 600.
		/// </summary>
		public void DoStep(ISolutionCard card)
		{
			Steps.Add(new SolutionStep() { Index = card.Index, IsTableau = true});
			Score += 500 + ComboBonus;
			FoundationCard = card;
			Active[card.Index] = false;
			ComboBonus += 50;
		}
		public List<ISolutionCard> GetAvailableSteps()
		{
			List<ISolutionCard> availableSteps = new List<ISolutionCard>();
			for (int i = 0; i < Tableau.Count; i++)
			{
				ISolutionCard solutionCard = Tableau[i];
				if (!Active[solutionCard.Index]) continue;

				bool isFree = GetIsFree(solutionCard);
				if (!isFree) continue;

				bool match = MatchRule.GetIsMatch(FoundationCard, solutionCard);
				if (!match) continue;
				availableSteps.Add(solutionCard);
			}

			return availableSteps;
		}

		/// <summary>
		/// A card is free when it is not locked and none of the nodes above it, indexed like
		/// Active, is still active.
		/// </summary>
		private bool GetIsFree(ISolutionCard card)
		{
			if (card.IsLocked) return false;

			GraphNode node = Nodes[card.Index];
			for (int i = 0; i < node.NodesAbove.Count; i++)
			{
				int nodeAbove = node.NodesAbove[i];
				if (Active[nodeAbove]) return false;
			}

			return true;
		}
		private void CreateTableauCards(SolitaireLayout layout)
		{
			Tableau = new List<ISolutionCard>();
			for (int i = 0; i < layout.Layout.Count; i++)
			{
				CardInfo cardInfo = layout.Layout[i];
				ISolutionCard card = CreateCard(cardInfo);
				card.Index = i;
				Tableau.Add(card);
				Active[i] = true;
			}
		}
		private void CreateReserveCards(SolitaireLayout layout)
		{
			Reserve = new List<ISolutionCard>();
			foreach (CardInfoBase cardInfoBase in layout.Reserve)
			{
				Reserve.Add(CreateCard(cardInfoBase));
			}
		}
		private void CreateFoundationCard(SolitaireLayout layout)
		{
			InitialFoundationCard = FoundationCard = CreateCard(layout.Foundation);
		}
		/// <summary>
		/// Suit and rank come from what the deck deals for the layout's suit and rank, while
		/// CardType is kept from the layout.
		/// </summary>
		private ISolutionCard CreateCard(ICardBase cardBase)
		{

			DeckInfo deckInfo = Deck.DealCard(cardBase.Suit, cardBase.Rank);
			return new Card() { Suit = deckInfo.Suits, Rank = deckInfo.Rank, CardType = cardBase.CardType};
		}
	}
}
