// Stand-in for the Unity engine (not on this machine): art and sound assets, all blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public Texture2D texture { get; set; }

        /// <summary>As in Unity, the sprite is its rect drawn at pixelsPerUnit pixels a world unit, its pivot
        /// at the renderer's position.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Vector3 size = new Vector3(rect.width, rect.height, 0) * (1f / pixelsPerUnit);
            return new Sprite { texture = texture, rect = rect, bounds = new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0), size) };
        }

        private Vector2[] _physicsShape;

        /// <summary>The outline that its collider takes, in pixels of its rect (the first shape is kept).</summary>
        public void OverridePhysicsShape(IList<Vector2[]> physicsShapes)
        {
            _physicsShape = physicsShapes[0];
        }

        /// <summary>Whether a point of the rect (in pixels) lies inside the outline; without one, the whole rect is hit.</summary>
        internal bool ShapeHolds(Vector2 p)
        {
            if (_physicsShape == null) return true;
            bool inside = false;
            for (int i = 0, j = _physicsShape.Length - 1; i < _physicsShape.Length; j = i++)
            {
                Vector2 a = _physicsShape[i], b = _physicsShape[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (b.x - a.x) * (p.y - a.y) / (b.y - a.y)) inside = !inside;
            }
            return inside;
        }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object { }

    public class Material : Object { }
}
