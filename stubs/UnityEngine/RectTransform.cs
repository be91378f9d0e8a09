// Stand-in for the Unity engine (not on this machine): the transform of a UI object, with its pivot and
// the size set on it (nothing is laid out: the size changes nothing else).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        private Vector2 _size;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) _size.x = size;
            else _size.y = size;
        }

        /// <summary>Whether the world point lies in the rect of the size set, placed by the pivot.</summary>
        internal bool Holds(Vector3 point)
        {
            Vector3 min = position - new Vector3(pivot.x * _size.x, pivot.y * _size.y, 0);
            return point.x > min.x && point.x < min.x + _size.x && point.y > min.y && point.y < min.y + _size.y;
        }
    }
}
