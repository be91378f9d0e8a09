// Stand-in for the Unity engine (not on this machine): plays a UI animation's states. There are no
// animation clips here: it holds the state it was told to play.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private AnimatorStateInfo _state;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return _state; }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _state = new AnimatorStateInfo(stateNameHash);
        }
    }
}
