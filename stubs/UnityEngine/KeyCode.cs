// Stand-in for the Unity engine (not on this machine): key names; Escape is Android's back button.
namespace UnityEngine
{
    public enum KeyCode { Escape }
}
