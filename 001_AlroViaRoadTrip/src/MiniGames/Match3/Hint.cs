/*
 * Plays the hint's clear animation. When an animation event calls OnClearEvent, it invokes the
 * callback stored by Clear and then destroys the hint. Pause freezes or resumes the Animator.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public class Hint : MonoBehaviour
    {
        private readonly int clear = Animator.StringToHash("hint_clear");

        private Action onCleared;
        private Animator anim;

        public void Clear(Action onClearedAction)
        {
            anim = GetComponent<Animator>();

            // With no Animator present, the callback is never stored and this path never destroys
            // the hint.
            if(anim != null)
            {
                onCleared = onClearedAction;
                anim.Play(clear);
            }

        }

        public void Pause(bool isPaused)
        {
            anim = GetComponent<Animator>();

            if (anim != null)
            {
                anim.enabled = !isPaused;
            }
        }

        private void OnClearEvent()
        {
            onCleared?.Invoke();
            Destroy(gameObject);
        }


    }
}
