/*
 * Runs the tableau: Setup creates the cards from the layout, Init pairs each with a node of the
 * layout's graph, and the anim-in steps deal them from the reserve and flip the ones with no
 * active node above. A click is checked against the wastepile's top card with the layout's match
 * rule. A match scores, moves to the wastepile, raises the combo bonus and flips the cards it
 * uncovered, while a miss goes to the invalid-selection callback. Wastepile.Discard marks a
 * leaving card's node inactive, which drives freeness and completion here, and RestoreCards turns
 * covered cards face down again after an undo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
    public class Tableau : BoardBase
    {
        private static readonly ILogger log = Debug.unityLogger;
        
        private static readonly ContactFilter2D filter = new ContactFilter2D();
        
        private readonly List<Card> cards = new List<Card>();

        /// <summary>
        /// Node list from the layout, read by node index; GetIsFree looks up NodesAbove entries in
        /// it.
        /// </summary>
        private List<GraphNode> nodes;

        private Action onUpdate;

        private Action<Card> onInvalidSelection;

        private Action<Vector3, int, int> onMatch;

        private IMatchRule matchRule;

        /// <summary>
        /// Extra points added to each match. It grows by comboBonusInc per match and goes back to 0
        /// in Clear.
        /// </summary>
        private int comboBonus;
        
        [SerializeField] private Wastepile wastepile;

        [SerializeField] private Reserve reserve;

        [SerializeField, Range(0.0f, 5.0f)] private float moveDuration;

        [SerializeField, Range(0.0f, 5.0f)] private float rotateDuration;

        [SerializeField, Range(0.0f, 1.0f)] private float moveDelay;

        [SerializeField, Range(0.0f, 1.0f)] private float flipDuration;

        [SerializeField, Range(0.0f, 1.0f)] private float flipDurationFast;

        [SerializeField, Range(0.0f, 1.0f)] private float stepDelay;

        [SerializeField] private int matchScore;

        [SerializeField] private int comboBonusInc;

        public List<Card> Cards => cards;

        public int ComboBonus
        {
            get => comboBonus;
            set => comboBonus = value;
        }

        public void OnPause(bool isInteractable)
        {
            foreach (var card in cards)
            {
                card.Pause(!isInteractable);
            }
        }

        public void Setup(SolitaireLayout layout, Func<Transform, ICardBase, int, Card> createCard)
        {
            matchRule = layout.MatchRule;
            
            //Populate the tableau.
            foreach (var cardInfo in layout.Layout)
            {
                CreateCard(createCard, cardInfo);
            }
        }

        public void SetCallbacks(Action onUpdateAction, Action<Vector3, int, int> onMatchAction, Action<Card> onInvalidSelectionAction)
        {
            onUpdate = onUpdateAction;
            onMatch = onMatchAction;
            onInvalidSelection = onInvalidSelectionAction;
        }

        public void Init(SolitaireLayout layout)
        {
            // Card i gets node i, so Nodes must follow the order cards were created from Layout
            // and hold at least as many entries as there are cards. A card that createCard skips
            // shifts every later pairing.
            nodes = layout.Nodes;
            
            //Assign node graph to all cards.
            for (var index = 0; index < cards.Count; index++)
            {
                var card = cards[index];
                card.Node = nodes[index];
                // Every card starts active. Wastepile.Discard sets a node inactive and
                // Wastepile.Undo sets it back.
                card.Node.IsActive = true;
            }

            //Register the selection callback on all cards.
            foreach (var card in cards)
            {
                card.SetCallbacks(OnCardSelected);
            }
        }

        public void OnPreAnimIn()
        {
            //Animate the tableau before flipping.
            var delay = 0.0f;
            // Tableau cards sort above the reserve's low orders. With 10 cards the first gets 400
            // and the last 391.
            var order = 200 + cards.Count * 20;
            foreach (var card in cards)
            {
                // Cards start their move from the reserve's position.
                card.PreAnimIn(reserve.transform.position, delay, moveDuration, rotateDuration, order--, true);

                delay += moveDelay;
            }
        }

        public void AnimIn(Action onComplete)
        {
            //Animate all tableau and reserve cards in together.
            var sequences = cards.Select(card => card.AnimIn());
            // The reserve's sequences join here so one wait covers both piles.
            sequences = sequences.Concat(reserve.AnimIn());
            
            StartCoroutine(WaitForUpdate(sequences.ToList(), onComplete));
        }

        public void OnPostAnimIn()
        {
            //Flip up all free cards from the node graph. Start with cards at the top and work down to the bottom.
            UpdateCards(true);
        }

        /// <summary>
        /// All sequences are inserted at time 0, so they play in parallel and the wait lasts as
        /// long as the longest one. onComplete then runs once.
        /// </summary>
        private IEnumerator WaitForUpdate(List<Sequence> sequences, Action onComplete)
        {
            var sequence = DOTween.Sequence();
            foreach (var seq in sequences)
            {
                sequence.Insert(0.0f, seq);
            }

            yield return sequence.WaitForCompletion();
            
            onComplete?.Invoke();
        }

        public void OnCardSelected(Card card)
        {
            //Check if card can go onto wastepile. Discard it if so, and update the graph.
            if (!matchRule.GetIsMatch(wastepile.GetFoundationCard(), card))
            {
                // A failed match leaves the score, the combo and the graph unchanged.
                onInvalidSelection?.Invoke(card);
                return;
            }
            
            // With matchScore 10 and comboBonusInc 5, the first match reports 10 + 0, the second
            // 10 + 5 and the third 10 + 10. The same sum goes into the wastepile's undo record, so
            // undo hands it back.
            onMatch?.Invoke(card.transform.position,  matchScore, comboBonus);

            // Discard marks this card's node inactive right away, which UpdateCards below relies
            // on when it checks which cards are now free.
            wastepile.Discard(card, matchScore + comboBonus, true);
            
            //Increment combo multiplier.
            comboBonus += comboBonusInc;

            //Remove hints.
            ClearHints();
            
            //Flip newly freed cards and invoke the update callback as the animations start.
            UpdateCards(false);
        }

        public void CreateCard(Func<Transform, ICardBase, int, Card> createCard, CardInfo cardInfo)
        {
            // Sorting order comes from the layout entry itself, unlike the reserve's countdown.
            var card = createCard?.Invoke(transform, cardInfo, cardInfo.Order);
            if (card != null)
            {
                log.Log($"create tableau {card}");
                
                //Fill the tableau.
                card.transform.position = new Vector3(cardInfo.Transform.x, cardInfo.Transform.y);
                // The layout's Transform packs x and y position with z rotation in degrees.
                card.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, cardInfo.Transform.z));
                cards.Add(card);
            }
        }

        public override void Clear()
        {
            cards.Clear();
            
            base.Clear();
            // The combo is reset so a new game starts with no bonus.
            comboBonus = 0;
        }

        /// <summary>
        /// Flips each unlocked, active, face-down card that no active node covers. The delay grows
        /// by stepDelay only for cards that flip, so with stepDelay 0.1 three flips start at 0, 0.1
        /// and 0.2.
        /// </summary>
        private void UpdateCards(bool isLateUpdate)
        {
            //Flip all face down and free cards.
            var sequences = new List<Sequence>();

            var delay = 0.0f;
            var faceDownCards = cards.Where(card =>  !card.IsLocked && card.Node.IsActive && !card.IsFaceUp);
            foreach (var card in faceDownCards)
            {
                if (GetIsFree(card))
                {
                    sequences.Add(card.DoFlipFaceUp(flipDuration, delay, true));
                    delay += stepDelay;
                }
            }
            
            StartCoroutine(WaitForUpdate(sequences, isLateUpdate));
        }

        /// <summary>
        /// When the call is not late, onUpdate runs synchronously inside StartCoroutine before the
        /// first yield, so state refreshes as the flips start, even if no card flips. When it is
        /// late, onUpdate waits for all flips to finish.
        /// </summary>
        private IEnumerator WaitForUpdate(List<Sequence> sequences, bool isLateUpdate)
        {
            //Invoke callback function to update on animation start.
            if (!isLateUpdate)
            {
                onUpdate?.Invoke();
            }
            
            var sequence = DOTween.Sequence();
            foreach (var seq in sequences)
            {
                sequence.Insert(0.0f, seq);
            }

            yield return sequence.WaitForCompletion();
            
            //Invoke callback function to update on animation end.
            if (isLateUpdate)
            {
                onUpdate?.Invoke();
            }
        }

        /// <summary>
        /// After an undo, a returned card can cover cards that were face up. Those that are no
        /// longer free flip back face down with the faster duration, and onUpdate runs once the
        /// flips end.
        /// </summary>
        public void RestoreCards()
        {
            //Flip all face up and unfree cards.
            var sequences = new List<Sequence>();

            var faceUpCards = cards.Where(card =>  !card.IsLocked && card.Node.IsActive && card.IsFaceUp);
            foreach (var card in faceUpCards)
            {
                if (!GetIsFree(card))
                {
                    sequences.Add(card.DoFlipFaceDown(flipDurationFast, 0.0f));
                }
            }
            
            StartCoroutine(WaitForUpdate(sequences, true));
        }

        public IEnumerable<Card> GetHints()
        {
            // Hint candidates are the playable face-up cards that match the wastepile's top card.
            return GetAllMatchingCards(wastepile.GetFoundationCard());
        }

        public bool GetIsComplete()
        {
            // True once every card has left the graph. Any locked card keeps it false, and an
            // empty tableau counts as complete.
            return cards.Count(card => !card.IsLocked && !card.Node.IsActive) == cards.Count;
        }

        public void ClearHints()
        {
            foreach (var card in cards)
            {
                card.ShowHint(false);
            }
        }

        public Card GetSelectedHint()
        {
            // SingleOrDefault returns null when no card shows a hint and throws if more than one
            // does, so at most one hint may be lit at a time.
            return cards.SingleOrDefault(card => card.GetIsHint());
        }

        public List<Card> GetAllMatchingCards(Card foundationCard)
        {
            return GetFaceUpCards().Where(card => matchRule.GetIsMatch(foundationCard, card)).ToList();
        }

        private IEnumerable<Card> GetFaceUpCards()
        {
            // Playable cards are unlocked, still in the graph and face up; ToList fixes the result
            // when called.
            return cards.Where(card => !card.IsLocked && card.Node.IsActive && card.IsFaceUp).ToList();
        }

        private bool GetIsFree(Card card)
        {
            if (card.IsLocked)
            {
                return false;
            }
            
            // Counts the active nodes among those listed above this card. The card is free only
            // when that count is 0, and a locked card is never free.
            var above = card.Node.NodesAbove.Count(nodeIndex => nodes[nodeIndex].IsActive);

            return above == 0;
        }
    }
}
