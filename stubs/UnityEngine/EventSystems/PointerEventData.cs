// Stand-in for the Unity engine (not on this machine): the data of a tap: what its ray hit and
// where, and whether a handler has used it.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast { get; set; }
        public bool used { get; private set; }

        public void Use() { used = true; }
    }
}
