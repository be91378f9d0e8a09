// Stand-in for the Unity engine (not on this machine): the state an Animator layer plays.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash, float normalizedTime)
        {
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
        }

        public int fullPathHash { get; private set; }
        public float normalizedTime { get; private set; }
    }
}
