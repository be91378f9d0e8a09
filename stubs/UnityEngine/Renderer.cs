// Stand-in for the Unity engine (not on this machine): the base of the components that draw in the
// world; its bounds are where it would be drawn (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
}
