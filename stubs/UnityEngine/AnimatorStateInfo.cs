// Stand-in for the Unity engine (not on this machine): the state an Animator layer plays.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash)
        {
            this.fullPathHash = fullPathHash;
        }

        public int fullPathHash { get; private set; }
    }
}
