// Stand-in for the Unity engine (not on this machine): the marker of the UI event handlers.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}
