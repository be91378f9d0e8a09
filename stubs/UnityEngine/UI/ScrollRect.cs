// Stand-in for the Unity engine (not on this machine): a scrolled UI area, holding where it is
// scrolled to (0 to 1 on each axis).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}
