// Stand-in for the Unity engine (not on this machine): finds what a tap hits in the 2D world. There
// is no physics here: a hit is an active object on one of the mask's layers whose renderers' bounds
// hold the tap's world point inside their edges, and inside the sprite's physics shape where it has
// one (a collider made from the sprite's outline).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class Physics2DRaycaster : UIBehaviour
    {
        public int eventMask { get; set; } = -1;

        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Vector3 point = eventData.pointerCurrentRaycast.worldPosition;
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go.activeInHierarchy || (eventMask & (1 << go.layer)) == 0) continue;
                foreach (Renderer renderer in go.GetComponents<Renderer>())
                {
                    Bounds bounds = renderer.bounds;
                    Sprite sprite = (renderer as SpriteRenderer)?.sprite;
                    if (point.x > bounds.min.x && point.x < bounds.max.x && point.y > bounds.min.y && point.y < bounds.max.y
                        && (sprite == null || sprite.ShapeHolds((point - bounds.min) * (sprite.rect.width / bounds.size.x))))
                    {
                        resultAppendList.Add(new RaycastResult { gameObject = go, worldPosition = point, sortingOrder = renderer.sortingOrder });
                        break;
                    }
                }
            }
        }
    }
}
