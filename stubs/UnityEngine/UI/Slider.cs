// Stand-in for UnityEngine.UI.Slider (Unity UI): value kept within its serialized min and max (0..1 by
// default); onValueChanged(float) fires when the value changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Clamps the set value to the serialized bounds (read in either order) and fires
    /// onValueChanged only when the clamped result differs from the stored value; unlike Unity,
    /// this stub moves no fill or handle.
    /// </summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public Slider()
        {
            RectTransformRequirement.Apply(this);
        }

        [SerializeField] private float sliderMinValue;
        [SerializeField] private float sliderMaxValue = 1f;
        [SerializeField] private float sliderValue;
        private SliderEvent valueChangedEvent = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return valueChangedEvent; }
            set { valueChangedEvent = value; }
        }

        public float value
        {
            get { return sliderValue; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float low = Mathf.Min(sliderMinValue, sliderMaxValue);
            float high = Mathf.Max(sliderMinValue, sliderMaxValue);
            float clamped = Mathf.Clamp(input, low, high);
            if (clamped == sliderValue)
            {
                return;
            }
            sliderValue = clamped;
            valueChangedEvent.Invoke(clamped);
        }
    }
}
