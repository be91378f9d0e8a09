// Stand-in for the Unity engine (not on this machine): the UI's event system, holding how far a
// pointer moves before a press becomes a drag.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold { get; set; } = 10;
    }
}
