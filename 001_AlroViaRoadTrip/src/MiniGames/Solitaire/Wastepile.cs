using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
    /// <summary>
    /// Discard pile. The top of pile is the card that others must match. Each discard pushes one
    /// undo record, so the two stacks stay in step.
    /// </summary>
    public class Wastepile : BoardBase
    {
        private static readonly ILogger log = Debug.unityLogger;
        
        private readonly Stack<Card> pile = new Stack<Card>();
        
        private readonly Stack<UndoRecord> undo = new Stack<UndoRecord>();

        private Action onRestore;

        private Action onDiscarded;

        [SerializeField] private Reserve reserve;

        [SerializeField, Range(0.0f, 1.0f)] private float flipDuration;

        [SerializeField, Range(0.0f, 5.0f)] private float moveDuration;

        public void Setup(SolitaireLayout layout, Func<Transform, ICardBase, int, Card> createCard)
        {
            //Populate the wastepile with the foundation card.
            var card = createCard?.Invoke(transform, layout.Foundation, 0);
            if (card != null)
            {
                log.Log($"create wastepile {card}");
                
                card.ShowShadow(false);
                pile.Push(card);
            }
        }
        
        public void SetCallbacks(Action onRestoreAction, Action onDiscardedAction)
        {
            onRestore = onRestoreAction;
            onDiscarded = onDiscardedAction;
        }

        public void Init()
        {
        }

        public void OnPostAnimIn()
        {
            GetFoundationCard().DoFlipFaceUp(flipDuration, 0.0f, true).Play();
        }

        public void Discard(Card card, int score, bool isFromTableau)
        {
            //Put the card on the top of the stack.
            pile.Push(card);
            
            //Record undo.
            undo.Push(new UndoRecord
            {
                Score = score, 
                IsFromTableau = isFromTableau, 
                Order = card.Order, 
                Transform = new Vector3(card.transform.position.x, card.transform.position.y, card.transform.eulerAngles.z),
                Parent = card.transform.parent,
                SiblingIndex = card.transform.GetSiblingIndex()
            });

            //Indicate that the card is no longer active if removed from tableau.
            if (isFromTableau)
            {
                card.Node.IsActive = false;
            }

            // A card with no tilt gets a full 360 spin on its way to the pile. A tilted card goes
            // straight to 0.
            var rotationOffset = card.transform.eulerAngles.z != 0.0f ? 0.0f : 360.0f;

            //Animate the card to the pile.
            card.DoMove(transform.position, rotationOffset, moveDuration, 
                OnPreMove, OnPostMove, isFromTableau);
        }

        private void OnPreMove(Card card)
        {
            card.IsInteractable = false;
            card.ShowHint(false);
            
            // Renders above every pile card during the flight, then stores the final depth
            // pile.Count - 1, which UpdateOrder applies after landing.
            card.Order = 200 + pile.Count;
            card.UpdateOrder();
            card.Order = pile.Count - 1;
        }

        private void OnPostMove(Card card)
        {
            card.transform.SetParent(transform);
            card.transform.localPosition = Vector3.zero;

            //Reduce the gap between cards. Display from bottom.
            card.UpdateOrder();
            card.ShowShadow(false);
            
            // The discarded card has left the reserve, so the next reserve card, if any, becomes
            // selectable.
            reserve.EnableTopmost();

            onDiscarded?.Invoke();
        }

        public Card GetFoundationCard()
        {
            // Throws on an empty pile. Setup must have pushed a foundation card before play.
            return pile.Peek();
        }

        public bool CanUndo()
        {
            return undo.Count > 0;
        }

        public int Undo()
        {
            if (undo.Count <= 0)
            {
                // 0 means nothing undone. The caller cannot tell this apart from undoing a reserve
                // card, which also scored 0.
                return 0;
            }
            
            var undoRecord = undo.Pop();

            //Remove the card from the stack.
            var card = pile.Pop();
            card.UndoRecord = undoRecord;
            
            //Return the card to the tableau if it was discarded from there.
            if (undoRecord.IsFromTableau)
            {
                card.Node.IsActive = true; 
            }
            
            //Return the card back to the reserve if it was the last in the discarded pile.
            if (!undoRecord.IsFromTableau)
            {
                reserve.RestoreCard(card);
            }

            // Rotates back to the recorded angle, or a full turn when it was 0.
            var rotationOffset = undoRecord.Transform.z != 0.0f ? undoRecord.Transform.z : 360.0f;

            //Move it back to the returning position.
            card.DoMove(new Vector3(undoRecord.Transform.x, undoRecord.Transform.y), rotationOffset, moveDuration,
                OnPreMoveRestore, OnPostMoveRestore, undoRecord.IsFromTableau);
            
            return undoRecord.Score;
        }

        private void OnPreMoveRestore(Card card)
        {
            card.Order = 200 + pile.Count;
            card.UpdateOrder();
        }

        private void OnPostMoveRestore(Card card)
        {
            //Restore the card to its original parent.

            var record = card.UndoRecord;
            
            card.IsInteractable = true;
            card.transform.SetParent(record.Parent);
            card.transform.SetSiblingIndex(record.SiblingIndex);
            card.transform.position = new Vector3(record.Transform.x, record.Transform.y);
            card.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, record.Transform.z));

            //Reduce the gap between cards. Display from bottom.
            card.Order = record.Order;
            card.UpdateOrder();
            // Reserve cards never show a shadow, and tableau cards regain theirs.
            card.ShowShadow(record.IsFromTableau);

            //Update all cards.
            onRestore?.Invoke();
        }

        public override void Clear()
        {
            pile.Clear();
            undo.Clear();
            
            base.Clear();
        }
    }
}
