/*
 * Holds the face-down reserve pile as child transforms of this object, where child 0 is the card
 * that can be clicked. Setup builds the cards, the anim-in methods deal them in, and OnPostAnimIn
 * enables the first one. Selecting it flips it and hands it to the wastepile, whose move
 * completion reparents it and calls EnableTopmost, so the next child becomes clickable. Undo comes
 * back through RestoreCard. At the end CountRemain scores each card still held here through the
 * match callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using AlroVia.GameKit.Misc;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
    public class Reserve : BoardBase
    {
        private static readonly ILogger log = Debug.unityLogger;
        
        /// <summary>
        /// Cards as created by Setup. Nothing in this class removes entries from it except Clear,
        /// so it keeps cards after they leave the pile.
        /// </summary>
        private readonly List<Card> unModifiedPile = new List<Card>();

        private Action onUpdate;

        private Action<Vector3, int, int> onMatch;

        [SerializeField] private Wastepile wastepile;

        [SerializeField] private Tableau tableau;

        [SerializeField, Range(0.0f, 5.0f)] private float moveDuration;

        [SerializeField, Range(0.0f, 1.0f)] private float moveDelay;

        [SerializeField, Range(0.0f, 1.0f)] private float flipDuration;

        [SerializeField, Range(0.0f, 1.0f)] private float scaleDuration;

        [SerializeField, Range(0.0f, 10.0f)] private float countDelay;

        [SerializeField] private float spacing;

        [SerializeField] private int remainScore;

        /// <summary>
        /// Count and Topmost read the live child list, so they change once a discarded card is
        /// reparented, not when it is selected.
        /// </summary>
        public int Count => transform.childCount;
        
        public Card Topmost => Count <= 0 ? null : transform.GetChild(0).GetComponent<Card>();

        public List<Card> Pile => unModifiedPile;

        public void Setup(SolitaireLayout layout, Func<Transform, ICardBase, int, Card> createCard)
        {
            //Populate the reserve.
            var order = layout.Reserve.Count;
            var posX = 0.0f;
            
            foreach (var cardInfo in layout.Reserve)
            {
                // Sorting order counts down from the list size, so with 3 entries the cards get 3,
                // 2 and 1 and the first entry sits above the rest.
                var card = createCard?.Invoke(transform, cardInfo, order--);
                if (card != null)
                {
                    log.Log($"create reserve {card}");
                    
                    card.transform.localPosition = new Vector3(posX, 0.0f);
                    card.ShowShadow(false);
                    unModifiedPile.Add(card);
                }

                // The offset steps on even when no card is created, so each card keeps the
                // position of its list slot; with spacing 0.2 the third entry sits at x = -0.4.
                posX -= spacing;
            }
        }

        public void SetCallbacks(Action onUpdateAction, Action<Vector3, int, int> onMatchAction)
        {
            onUpdate = onUpdateAction;
            onMatch = onMatchAction;
        }

        public void Init()
        {
        }

        public void OnPreAnimIn()
        {
            //Animate the reserve pile.
            var delay = 0.0f;
            
            var pile = GetPile();
            // Same descending order as Setup, but based on the live child count. Each card starts
            // from this pile's position, and its move is delayed by moveDelay more than the one
            // before.
            var order = pile.Count;
            foreach (var card in pile)
            {
                card.PreAnimIn(transform.position, delay, moveDuration, 0.0f, order--, false);

                delay += moveDelay;
            }
        }

        public IEnumerable<Sequence> AnimIn()
        {
            // Returns the sequences without playing them; the tableau merges them with its own so
            // all cards are waited on together.
            return GetPile().Select(card => card.AnimIn());
        }

        public void OnPostAnimIn()
        {
            //Make the next card, if there is one, in the reserve pile selectable.
            EnableTopmost();
        }

        public void EnableTopmost()
        {
            //Make the next card, if there is one, in the reserve pile selectable.
            var card = Topmost;
            // An empty pile leaves nothing to enable.
            if (card != null)
            {
                card.IsInteractable = true;
                // Registering the callback on each call is what hooks up the next card after a
                // discard.
                card.SetCallbacks(OnCardSelected);
            }
        }

        /// <summary>
        /// The card stays a child here until the wastepile move ends, so Topmost still returns it
        /// while it animates.
        /// </summary>
        public void OnCardSelected(Card card)
        {
            //Clear hints on tableau before updating wastepile. 
            tableau.ClearHints();
            
            //The card from reserve pile can no longer be clicked.
            card.IsInteractable = false;
            card.ShowHint(false);

            //Flip the card face up.
            card.DoFlipFaceUp(flipDuration, 0.0f, false).Play();
            
            //Remove the card from the reserve pile and add it to the wastepile.
            wastepile.Discard(card, 0, false);

            //Invoke the callback function that all cards are updated after discarding (no score added).
            onUpdate?.Invoke();
        }

        public void OnPause(bool isInteractable)
        {
            foreach (var card in GetPile())
            {
                // Pause takes the negated flag, so passing false pauses each card.
                card.Pause(!isInteractable);
            }
        }

        public override void Clear()
        {
            unModifiedPile.Clear();
            
            base.Clear();
        }

        /// <summary>
        /// This is the undo path for a card that came from here. The current top card is disabled
        /// because the wastepile puts the restored card back at its recorded sibling index and
        /// makes it interactable when its move ends.
        /// </summary>
        public void RestoreCard(Card card)
        {
            log.Log($"restoring {card} topmost {Topmost}");
            
            if (Topmost != null)
            {
                Topmost.IsInteractable = false;
            }
            
            card.DoFlipFaceDown(flipDuration, 0.0f).Play();
        }

        /// <summary>
        /// For each card in child order, this appends a scale tween whose callback reports the
        /// card's position with remainScore and a zero combo, followed by a sound cue. Appending
        /// means the cards go one after another.
        /// </summary>
        public IEnumerator CountRemain(Action onComplete)
        {
            //Do a wave scale on all cards in the reserve pile and remove them.
            var sequence = DOTween.Sequence();

            foreach (var card in GetPile())
            {
                sequence.Append(card.DoScale(scaleDuration, 0.0f, 0.0f, () =>
                {
                    // Each closure captures its own loop card, so every callback reports the
                    // position of the card that just scaled.
                    onMatch?.Invoke(card.transform.position, remainScore, 0);
                }));
                sequence.AppendCallback(() => { card.PlaySfx("card_remove"); });
            }

            // onComplete fires only after every step has finished and countDelay more seconds have
            // passed.
            yield return sequence.WaitForCompletion();

            yield return YieldHelpers.Get(countDelay);
            
            onComplete?.Invoke();
        }
        
        /// <summary>
        /// Builds a new list from the current children, so callers can loop over it while children
        /// are being reparented.
        /// </summary>
        private List<Card> GetPile()
        {
            var pile = new List<Card>();
            
            for (var c = 0; c < transform.childCount; c++)
            {
                pile.Add(transform.GetChild(c).GetComponent<Card>());
            }

            return pile;
        }
    }
}
