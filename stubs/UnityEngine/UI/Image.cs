// Stand-in for the Unity engine (not on this machine): a UI image, holding its sprite and fill.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }
}
