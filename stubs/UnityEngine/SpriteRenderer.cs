// Stand-in for the Unity engine (not on this machine): shows a sprite in the world; holds its sprite
// and colour (nothing is drawn).
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
