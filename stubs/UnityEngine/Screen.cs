// Stand-in for the Unity engine (not on this machine): the screen; the value of a common phone's.
namespace UnityEngine
{
    public static class Screen
    {
        public static float dpi { get { return 160f; } }
    }
}
