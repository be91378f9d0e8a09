// Stand-in for the Unity engine (not on this machine): a component that hears a drag move.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
