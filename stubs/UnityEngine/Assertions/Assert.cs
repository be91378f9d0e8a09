// Stand-in for the Unity engine (not on this machine): the UnityEngine.Assertions namespace, which
// game files import; none of its checks is called.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
