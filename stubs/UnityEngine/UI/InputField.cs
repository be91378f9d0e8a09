// Stand-in for the Unity engine (not on this machine): a UI text field, holding the text typed in.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
