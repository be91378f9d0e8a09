// Stand-in for the Unity engine (not on this machine): the base of the UI controls that can be
// made non-interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
