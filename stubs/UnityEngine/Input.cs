// Stand-in for the Unity engine (not on this machine): key input. The console host has no device
// keys: no key is ever down (taps and the back button come as typed lines, see README).
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
