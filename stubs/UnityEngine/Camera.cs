// Stand-in for the Unity engine (not on this machine): a camera, holding the size of its view and
// the layers it shows (nothing is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
    }
}
