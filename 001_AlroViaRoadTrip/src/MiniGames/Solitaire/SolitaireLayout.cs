/*
 * Scriptable asset describing one solitaire deal: tableau entries with position, rotation and
 * order, one foundation card, the reserve entries, a node graph, solution steps, a seed, a match
 * rule and goal settings. Sort and the Fill methods edit the asset's lists in place.
 * FillReserve(int) appends, so Clear has to run first to replace the reserve. Seed, Nodes and
 * Steps are settable, so other code can write them back into the asset.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.MiniGames.Solitaire.Solver;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
    [CreateAssetMenu(fileName = "solitaire_00", menuName = "AlroVia.RoadTrip/Solitaire/Layout")]
    public class SolitaireLayout : MiniGameLayoutBase
    {
        [System.Flags]
        public enum GoalFlag
        {
            ClearAllCards = 0x00,
            MinScore = 0x01,
            WithinTime = 0x02
        }

        /// <summary>
        /// Pairs an index with a flag telling tableau from non-tableau; what the index points at is
        /// decided by the code that reads Steps.
        /// </summary>
        [System.Serializable]
        public struct SolutionStep
        {
            [SerializeField] private int index;
            [SerializeField] private bool isTableau;

            public int Index
            {
                get => index;
                set => index = value;
            }

            public bool IsTableau
            {
                get => isTableau;
                set => isTableau = value;
            }
        }
        
        [SerializeField] private int seed;
        [SerializeField] private MatchRuleBase matchRule;
        [SerializeField] private GoalFlag goal;
        [SerializeField] private int minScore;
        [SerializeField] private float timeLimit;
        [SerializeField] private List<CardInfo> layout;
        [SerializeField] private CardInfoBase foundation;
        [SerializeField] private List<CardInfoBase> reserve;
        [SerializeField] private List<GraphNode> nodes;
        [SerializeField] private List<SolutionStep> steps;
        
        public List<CardInfo> Layout => layout;
        public int Seed { get => seed; set => seed = value; }
        public CardInfoBase Foundation => foundation;
        public List<CardInfoBase> Reserve => reserve;
        public List<GraphNode> Nodes { get => nodes; set => nodes = value; }
        public IMatchRule MatchRule => matchRule;
        public List<SolutionStep> Steps { get => steps; set => steps = value; }
        public int MinScore => minScore;
        public float TimeLimit => timeLimit;
        public GoalFlag Goal => goal;

        public void Sort()
        {
            //Sort card layout to match order (z), y position, x position.
            layout = layout.OrderBy(info => info.Order).ThenByDescending(info => info.Transform.y).ThenBy(info => info.Transform.x).ToList();
        }

        /// <summary>
        /// Every tableau entry gets the same suit and rank, while position, order and card type
        /// stay.
        /// </summary>
        public void FillLayout(CardSuits suit, CardRank rank)
        {
            //Override layout suit and rank only.
            
            foreach (var cardInfo in layout)
            {
                cardInfo.Suit = suit;
                cardInfo.Rank = rank;
            }
        }

        public void FillReserve(CardSuits suit, CardRank rank)
        {
            //Override reserve suit and rank only.
            foreach (var cardInfo in reserve)
            {
                cardInfo.Suit = suit;
                cardInfo.Rank = rank;
            }
        }

        public void FillFoundation(CardSuits suit, CardRank rank)
        {
            //Override foundation suit and rank only.
            foundation.Suit = suit;
            // Only suit and rank change; card type is kept.
            foundation.Rank = rank;
        }

        public void Clear()
        {
            //Clear current reserve.
            reserve.Clear();
        }

        /// <summary>
        /// A count of -1 means fill the rest of a 52-card deck after the tableau and the one
        /// foundation card: 28 tableau entries give 52 - 29 = 23. Other negative counts add
        /// nothing. Entries are appended to what is already there.
        /// </summary>
        public void FillReserve(int count)
        {
            if (count == -1)
            {
                //Total cards from tableau and foundation.
                count = 52 - (layout.Count + 1); //We only want the remainder.
            }

            for (var i = 0; i < count; i++)
            {
                // Each entry is a wildcard with Any suit and rank and Normal type; Deck.DealCard
                // treats Any as no criterion.
                reserve.Add(new CardInfoBase
                {
                    Suit = CardSuits.Any,
                    Rank = CardRank.Any,
                    CardType = CardTypes.Normal 
                });
            }
        }
    }
}
