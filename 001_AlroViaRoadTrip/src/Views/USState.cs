/*
 * Presents one state on a map, exposing its images and label. It switches the state between active
 * and inactive looks, either as a tween for the caller to play or at once. Active means a scale
 * punch; inactive fades the normal image to inActiveAlpha.
 */
using DG.Tweening;
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class USState : UIBehaviour
    {
        [SerializeField]
        private Image state;

        /// <summary>
        /// The normal state image.
        /// </summary>
        [SerializeField]
        private Image normal;

        [SerializeField]
        private Image shadow;

        /// <summary>
        /// The label.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI label;

        [SerializeField]
        private float inActiveAlpha;

        public TextMeshProUGUI Label => label;

        public Image State => state;

        public Image Normal => normal;

        public Image Shadow { get => shadow; set => shadow = value; }

        public Tween ShowActive(bool isActive, float duration, Vector3 scaleActive)
        {
            if (isActive)
            {
                // Returned tweens are not stored or killed here, so the caller owns them.
                return RectTransform.DOPunchScale(scaleActive, duration);
            }
            else
            {
                return normal.DOFade(inActiveAlpha, duration).SetEase(Ease.Linear);
            }
        }

        public void ShowActiveImmediate(bool isActive)
        {
            // The label scale is reset on both branches. The active branch leaves alpha untouched,
            // and the inactive branch leaves scale untouched.
            label.rectTransform.localScale = Vector3.one;
            if (isActive)
            {
                RectTransform.localScale = Vector3.one;
            }
            else
            {
                var c = normal.color;
                c.a = inActiveAlpha;
                normal.color = c;
            }
        }
    }
}
