// Stand-in for the Unity engine (not on this machine): a particle effect (nothing is drawn, so
// playing and stopping change nothing).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}
