/*
 * Shows DelaySlider's value in the Text component on the same object, either as a default number
 * string or with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObreMex.SuperInvoke.Examples
{
    public class SliderTextValueUpdater : MonoBehaviour
    {
        public Slider DelaySlider;
        Text text;
        public bool isWholeNumber = false;


        private void Awake() {
            text = GetComponent<Text>();
            if (isWholeNumber) {
                text.text = DelaySlider.value.ToString();
            }
            else {
                text.text = DelaySlider.value.ToString("F2");
            }
        }

        /// <summary>
        /// The argument is not read; the text comes from DelaySlider.value. For example, 0.5 shows
        /// as 0.50 when isWholeNumber is false.
        /// </summary>
        public void UpdateValue(float value) {
            if (isWholeNumber) {
                text.text = DelaySlider.value.ToString();
            }
            else {
                text.text = DelaySlider.value.ToString("F2");
            }
        }
    }
}
