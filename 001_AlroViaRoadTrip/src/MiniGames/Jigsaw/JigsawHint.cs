/*
 * Shows a hint image that pulses by fading to transparent and back, looping until it is switched
 * off. ShowHint kills any active tween first, so calling it with true restarts from full opacity.
 * Calling it with false leaves the image at whatever alpha the killed tween had reached.
 */
using DG.Tweening;
using AlroVia.GameKit.UI;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.MiniGames.Jigsaw
{
    public class JigsawHint : UIBehaviour
    {
        private Sequence sequence;
        [SerializeField] private Image hint;
        [SerializeField] [Range(0, 1)] private float duration;
        
        public void Setup(Sprite sprite)
        { 
            hint.sprite = sprite;
            hint.SetNativeSize();
        }
        
        public void ShowHint(bool isEnabled)
        {
            if(sequence?.active == true)
            {
                sequence.Kill();
            }

            if (isEnabled)
            {
                hint.color = Color.white;
                sequence = DOTween.Sequence();
                // A loop count of -1 repeats forever, and each cycle lasts twice duration.
                sequence.SetLoops(-1);

                sequence.Append(hint.DOFade(0, duration));
                sequence.Append(hint.DOFade(1, duration));
            }
        }
    }
}
