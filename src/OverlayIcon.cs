using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace PELNEZA
{
	/// <summary>
	/// An icon over a grid object; a tap runs the click action it was given, unless a canvas group
	/// above it has interaction turned off.
	/// </summary>
	public class OverlayIcon : Overlay, IPointerClickHandler
	{
		private UnityAction _clickAction;

		/// <summary>
		/// Whether the icon stays while the tiles' sprites are hidden.
		/// </summary>
		public virtual bool ShowWhileTilesHidden { get { return false; } }

		protected virtual void OnDestroy()
		{
		}

		public virtual void Init(UnityAction clickAction = null)
		{
			_clickAction = clickAction;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (_clickAction != null && IsInteractable())
			{
				_clickAction();
			}
		}

		private bool IsInteractable()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && !group.interactable)
				{
					return false;
				}
			}
			return true;
		}
	}
}
