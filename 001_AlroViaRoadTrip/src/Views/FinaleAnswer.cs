/*
 * Represents one answer button in the finale. It holds the answer text and a correctness flag, and
 * owns its scale-in tween. Finale inserts that tween into its own sequence.
 */
using DG.Tweening;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.UI;
using TMPro;

namespace AlroVia.RoadTrip.Views
{
    public class FinaleAnswer : UIBehaviour
    {
        private Sequence sequence;
        
        public bool IsCorrect { get; private set; }

        [UnityEngine.SerializeField] private UIButtonContainer buttonContainer;
        public UIButton Button => buttonContainer.Button;
        
        [UnityEngine.SerializeField] private TextMeshProUGUI label;

        /// <summary>
        /// Called once per question to set the label and whether this button holds the correct
        /// answer.
        /// </summary>
        public void Setup(string s, bool isCorrect)
        {
            label.text = s;
            IsCorrect = isCorrect;
        }

        /// <summary>
        /// Stops a running tween so it does not keep animating this object after it is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            if (sequence?.active == true)
            {
                sequence.Kill();
            }
        }
        
        /// <summary>
        /// Stops any live earlier tween before making a new one, so two scale animations never run
        /// on this transform at once. The new sequence is returned for the caller to insert into a
        /// larger sequence.
        /// </summary>
        public Sequence AnimIn(float duration)
        {
            if (sequence?.active == true)
            {
                sequence.Kill();
            }
            sequence = DOTween.Sequence();
            sequence.Append(RectTransform.DOScale(UnityEngine.Vector3.one, duration).From(UnityEngine.Vector3.zero, true));
            return sequence;
        }
    }
}
