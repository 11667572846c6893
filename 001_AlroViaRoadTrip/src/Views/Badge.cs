/*
 * A canvas group that plays the open sound named by an optional DialogAudio component on the same
 * object. Hold lets it close itself after holdDuration seconds.
 */
using System.Collections;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.Audio;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Views
{
    public class Badge : UICanvasGroup
    {
        [Inject]
        private SfxPlayer sfxPlayer;
        [SerializeField]
        [Range(0,10)]
        protected float holdDuration;
        protected override void OnBeforeOpen()
        {
            var dialogAudio = GetComponent<DialogAudio>();
            if (dialogAudio != null)
            {
                PlaySfx(dialogAudio.OpenSfx);
            }
            base.OnBeforeOpen();
        }

        private void PlaySfx(string sfxId)
        {
            // sfxPlayer comes from Zenject injection; the sound is skipped when it was never
            // injected or when the id is null or empty.
            if (sfxPlayer != null && !string.IsNullOrEmpty(sfxId))
            {
                sfxPlayer.Play(sfxId);
            }
        }
        public void Hold()
        {
            StartCoroutine(DoHold());
        }
        
        /// <summary>
        /// Waits holdDuration, up to 10 seconds, and then runs the inherited Close.
        /// </summary>
        private IEnumerator DoHold()
        {
            yield return YieldHelpers.Get(holdDuration);
            Close();
        }

    }
}
