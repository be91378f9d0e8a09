// Stand-in for the Unity engine (not on this machine): the alpha and interactability of a UI group.
namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}
