// Stand-in for the Unity engine (not on this machine): the base of the UI components, whose Awake
// subclasses override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }
}
