// Stand-in for the Unity engine (not on this machine): a scrolled UI area, holding where it is
// scrolled to (0 to 1 on each axis); a change of the position invokes onValueChanged, as in Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 _normalizedPosition;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { ScrollTo(new Vector2(value, _normalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { ScrollTo(new Vector2(_normalizedPosition.x, value)); }
        }

        private void ScrollTo(Vector2 position)
        {
            if (_normalizedPosition == position) return;
            _normalizedPosition = position;
            onValueChanged.Invoke(position);
        }
    }
}
