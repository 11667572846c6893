/*
 * Abstract base for the on-screen item lists: subclasses fill their slots from a queue of sets and
 * update a slot when an item is found. Sequence timing is optional, so the virtual Start, Stop and
 * Pause methods do nothing unless overridden. A subclass reports a timed-out item through
 * OnSequenceTimeOut, which forwards it to OnSequenceTimeOutEvent.
 */
using System;
using System.Collections.Generic;
using AlroVia.RoadTrip.Game;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public abstract class ItemList : MonoBehaviour
    {
        public event Action<Item> OnSequenceTimeOutEvent;

        public abstract void Setup(GameMode gameMode, string languageId, string sceneName, bool canUseAltText, float scrambleAmount, float sequenceDuration);

        public abstract void RefreshList(string languageId, string sceneName, bool canUseAltText);

        public abstract void FillItemList(Queue<Set> sets, Func<Set> dequeueSets, Action<Set> activeAction);

        public abstract void UpdateItemList(Item item, Queue<Set> sets, Func<Set> dequeueSets, Action<Set> activeAction, Action<Item> updateAction);

        public virtual void StartSequence()
        {
        }

        public virtual void StopSequence()
        {
        }

        public virtual void PauseSequence(bool isPaused)
        {
        }
        
        /// <summary>
        /// Fades only if this object has a CanvasGroup; otherwise the call does nothing.
        /// </summary>
        public void FadeItemList(float duration, float targetAlpha)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.DOFade(targetAlpha, duration);
            }
        }
        
        protected virtual void OnSequenceTimeOut(Item item)
        {
            OnSequenceTimeOutEvent?.Invoke(item);
        }
    }
}
