// Stand-in for the Unity engine (not on this machine): what a pointer's ray hit, where, and the sorting
// order it is drawn with.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector3 worldPosition;
        public int sortingOrder;
    }
}
