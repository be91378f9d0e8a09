// Stand-in for the Unity engine (not on this machine): art and sound assets, all blank placeholders.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public Texture2D texture { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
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

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Material : Object { }
}
