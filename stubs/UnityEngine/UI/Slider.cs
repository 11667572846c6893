// Stand-in for UnityEngine.UI.Slider (Unity UI): value kept within [minValue, maxValue] (0..1 by
// default); onValueChanged(float) fires when the value changes (SetValueWithoutNotify changes it
// silently).
using UnityEngine.Events;

namespace UnityEngine.UI
{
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

        public float minValue
        {
            get { return sliderMinValue; }
            set
            {
                sliderMinValue = value;
                Set(sliderValue, true);
            }
        }

        public float maxValue
        {
            get { return sliderMaxValue; }
            set
            {
                sliderMaxValue = value;
                Set(sliderValue, true);
            }
        }

        public float value
        {
            get { return sliderValue; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool sendCallback)
        {
            float low = Mathf.Min(sliderMinValue, sliderMaxValue);
            float high = Mathf.Max(sliderMinValue, sliderMaxValue);
            float clamped = Mathf.Clamp(input, low, high);
            if (clamped == sliderValue)
            {
                return;
            }
            sliderValue = clamped;
            if (sendCallback)
            {
                valueChangedEvent.Invoke(clamped);
            }
        }
    }
}
