// Stand-in for the Unity engine (not on this machine): a UI slider, holding its value between its
// minimum and maximum.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public float value { get; set; }

        public float normalizedValue
        {
            get { return Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
    }
}
