/*
 * Picks one of four speaker sprites by slider volume and fades the icon while the sibling Toggle
 * is on. Raising the slider above zero also switches that toggle off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class VolumeToggle : MonoBehaviour
    {
        private Toggle toggle;

        private static readonly ILogger log = Debug.unityLogger;

        [SerializeField]
        private Slider slider;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Sprite[] stages;

        public void Start()
        {
            toggle = GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.onValueChanged.AddListener(OnValueChanged);
                // Applies the current toggle state once, so the icon matches before any change.
                OnValueChanged(toggle.isOn);
            }

            slider.onValueChanged.AddListener(OnSliderValueChanged);
        }

        private void OnSliderValueChanged(float value)
        {
            // At most 0.001 uses stages[0], up to 0.3 stages[1], up to 0.6 stages[2], and above
            // that stages[3]. For example, 0.45 passes two checks and ends at stages[2]. Returning
            // here leaves the toggle as it is.
            if (value <= 0.001f)
            {
                image.sprite = stages[0];
                return;
            }

            if(value > 0.001f)
            {
                image.sprite = stages[1];
            }
            
            if(value > 0.3f)
            {
                image.sprite = stages[2];
            }

            if(value > 0.6f)
            {
                image.sprite = stages[3];
            }

            if (toggle != null)
            {
                toggle.isOn = false;
            }
        }

        private void OnValueChanged(bool value)
        {
            image.DOFade(value ? 0.0f : 1.0f, 0.1f);
        }
    }
}
