// Stand-in for the Unity UI package's Slider (UnityEngine.UI): a value kept between its minimum and
// maximum, firing onValueChanged when it changes; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float min;
        private float max = 1f;
        private float current;

        public float minValue
        {
            get { return min; }
            set { min = value; this.value = current; }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = current; }
        }

        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, min, max);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float normalizedValue
        {
            get { return max == min ? 0f : (current - min) / (max - min); }
        }
    }
}
