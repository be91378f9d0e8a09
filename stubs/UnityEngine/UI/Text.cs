// Stand-in for the Unity engine (not on this machine): a UI label, holding its text.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
