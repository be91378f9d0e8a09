// Stand-in for the Unity engine (not on this machine): a UI button. The game names buttons only to
// make them (non-)interactable; taps reach the game's handlers as typed lines (see README).
namespace UnityEngine.UI
{
    public class Button : Selectable
    {
    }
}
