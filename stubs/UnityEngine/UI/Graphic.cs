// Stand-in for the Unity engine (not on this machine): the base of the UI's visible components; it
// holds the values the game sets and draws nothing (OnPopulateMesh is never called).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }
}
