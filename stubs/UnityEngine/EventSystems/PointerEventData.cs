// Stand-in for the Unity engine (not on this machine): the data of a tap. There is no pointer here;
// the host example's typed taps carry none.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
