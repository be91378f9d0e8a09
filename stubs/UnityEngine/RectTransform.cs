// Stand-in for the Unity engine (not on this machine): the transform of a UI object, with its pivot
// (nothing is laid out, so a size set changes nothing).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public void SetSizeWithCurrentAnchors(Axis axis, float size) { }
    }
}
