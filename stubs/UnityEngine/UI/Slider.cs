// Stand-in for the Unity engine (not on this machine): a UI slider, holding how far it is filled
// (0 to 1).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public float normalizedValue { get; set; }
    }
}
