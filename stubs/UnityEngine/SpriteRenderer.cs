// Stand-in for the Unity engine (not on this machine): shows a sprite in the world; holds its sprite
// and colour (nothing is drawn).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get { return sprite == null ? base.bounds : new Bounds(transform.position + sprite.bounds.center, sprite.bounds.size); }
        }
    }
}
