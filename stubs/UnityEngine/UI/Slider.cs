// Stand-in for the Unity UI package's Slider (UnityEngine.UI): a value kept between its minimum and
// maximum; nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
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
            set { current = Mathf.Clamp(value, min, max); }
        }

        public float normalizedValue
        {
            get { return max == min ? 0f : (current - min) / (max - min); }
        }
    }
}
