// Stand-in for the Unity engine (not on this machine): the base of the components that draw in the
// world; its bounds are where it would be drawn and its sorting order what it is drawn in front of
// (nothing is drawn).
namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        /// <summary>Within its sorting layer, a higher order is drawn in front.</summary>
        public int sortingOrder { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
}
