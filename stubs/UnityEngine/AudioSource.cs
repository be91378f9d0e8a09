// Stand-in for the Unity engine (not on this machine): plays audio clips. There is no sound device
// here: what would be heard is written to the log.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play() { Debug.Log("Music: " + clip.name); }

        public void Stop() { Debug.Log("Music stopped"); }

        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
    }
}
