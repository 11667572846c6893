using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// Scale-in settings for the element it sits on; UIButtonContainer.DoScaleIn reads them.
    /// </summary>
    public class UIScaleOnStart : MonoBehaviour
    {
        [SerializeField, Range(0f, 2f)]
        private float duration;

        [SerializeField, Range(0f, 2f)]
        private float delay;

        [SerializeField]
        private Ease easing;

        public float Duration => duration;

        public float Delay => delay;

        public Ease Easing => easing;
    }
}
