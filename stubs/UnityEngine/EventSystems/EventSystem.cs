// Stand-in for the Unity engine (not on this machine): the UI's event system, holding how far a
// pointer moves before a press becomes a drag, and delivering a finger's taps and drags at world
// points (the host example's input) as Unity's input module does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold { get; set; } = 10;

        /// <summary>Pointer down, up and click, to the topmost object at the point that takes clicks.</summary>
        public void Tap(Vector3 worldPosition, GameObject ground)
        {
            GameObject target = Under<IPointerClickHandler>(worldPosition, ground);
            if (target == null) return;
            PointerEventData data = At(worldPosition, target);
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>Begin drag at the first point, drag and end drag at the second, to the object under
        /// the first point that takes drags. The threshold is in screen pixels, and how many a world unit
        /// covers depends on the camera's zoom; here a world unit counts as a pixel, as the art is drawn
        /// (a tile is 100 x 50 pixels), so a move shorter than the threshold in world units is no drag.</summary>
        public void Drag(Vector3 from, Vector3 to, GameObject ground)
        {
            if ((to - from).sqrMagnitude < pixelDragThreshold * pixelDragThreshold) return;
            GameObject target = Under<IDragHandler>(from, ground);
            if (target == null) return;
            PointerEventData data = At(from, target);
            Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = to };
            Execute<IDragHandler>(target, h => h.OnDrag(data));
            Execute<IEndDragHandler>(target, h => h.OnEndDrag(data));
        }

        private static PointerEventData At(Vector3 worldPosition, GameObject target)
        {
            return new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = worldPosition } };
        }

        /// <summary>The first object drawn at the point, topmost first, that takes the event on itself or a
        /// parent (as Unity looks up a handler), else the ground under everything (the island, whose
        /// collider a scene would hold). Topmost: the scene's raycasters' hits (their masks kept) by the
        /// sorting order the game gives their renderers, the highest in front; then the overlays' icons
        /// that take taps (no canvas group above them turned off). An icon has no size of its own here
        /// and takes its parent's rect, the whole object it lies over, so that object comes first and an
        /// icon gets only a tap that nothing drawn under it takes (a vehicle's balloon).</summary>
        private static GameObject Under<T>(Vector3 point, GameObject ground)
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            foreach (Physics2DRaycaster raycaster in FindObjectsOfType<Physics2DRaycaster>()) raycaster.Raycast(At(point, null), hits);
            IEnumerable<GameObject> icons = FindObjectsOfType<MonoBehaviour>()
                .Where(mb => mb is T && mb.transform.parent is RectTransform rect && rect.Holds(point) && Interactable(mb.transform))
                .Select(mb => mb.gameObject);
            return hits.OrderByDescending(hit => hit.sortingOrder).Select(hit => hit.gameObject).Concat(icons).Append(ground)
                .Select(Handler<T>).FirstOrDefault(go => go != null);
        }

        private static bool Interactable(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }

        private static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Enabled<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        /// <summary>As in Unity, a disabled component gets no events.</summary>
        private static IEnumerable<T> Enabled<T>(GameObject go)
        {
            return go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }

        /// <summary>Calls each handler of the event up from the target; as in Unity, an exception is logged
        /// and the game goes on.</summary>
        private static void Execute<T>(GameObject target, Action<T> call)
        {
            GameObject handler = Handler<T>(target);
            if (handler == null) return;
            foreach (T h in Enabled<T>(handler).ToArray())
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
