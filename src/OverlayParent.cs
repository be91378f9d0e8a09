/*
 * Container overlay that places and sizes a RectTransform from world bounds and owns the child
 * overlays created under it. Show, Hide and Remove are passed to every child. Each child reports
 * its removal through RemovedEvent, and once the last child is gone the parent removes itself at
 * the end of the frame. Alpha and interactability are set on one canvas group that covers all
 * children.
 */
using System.Collections;
using System.Collections.Generic;
using PELNEZA.Extensions;
using UnityEngine;

namespace PELNEZA
{
	public class OverlayParent : Overlay
	{
		[SerializeField]
		private RectTransform _rectTransform;

		[SerializeField]
		private CanvasGroup _canvasGroup;

		private List<Overlay> _overlays = new List<Overlay>();

		public void UpdateBounds(Bounds bounds)
		{
			UpdatePosition(bounds);
			UpdateSize(bounds);
		}

		public void UpdatePosition(Bounds bounds)
		{
			_rectTransform.position = bounds.center;
		}

		public void UpdateSize(Bounds bounds)
		{
			// Width and height are set relative to the current anchors, so bounds of size 2 by 3
			// give a rect 2 wide and 3 high.
			_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, bounds.size.x);
			_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bounds.size.y);
		}

		public void UpdateSorting(int sorting)
		{
			// The index is set only when it differs, so no hierarchy change happens when the order
			// already matches.
			if (_rectTransform.GetSiblingIndex() != sorting)
			{
				_rectTransform.SetSiblingIndex(sorting);
			}
		}

		public T CreateOverlay<T>(T overlayPrefab) where T : Overlay
		{
			T newOverlay = overlayPrefab.InstantiatePrefab(_rectTransform);
			// This subscription is how the parent learns that a child is gone. OnOverlayRemoved
			// unsubscribes again.
			newOverlay.RemovedEvent += OnOverlayRemoved;
			_overlays.Add(newOverlay);

			return newOverlay;
		}

		public override void Show()
		{
			int length = _overlays.Count;

			for (int i = 0; i < length; ++i)
			{
				_overlays[i].Show();
			}

			_canvasGroup.interactable = true;
		}

		public override void Remove()
		{
			// A copy is iterated so that OnOverlayRemoved, which shrinks _overlays, can run during
			// the loop without upsetting the indexes.
			List<Overlay> overlays = new List<Overlay>(_overlays);

			int length = overlays.Count;

			for (int i = 0; i < length; ++i)
			{
				overlays[i].Remove();
			}
		}

		public override void Hide()
		{
			int length = _overlays.Count;

			for (int i = 0; i < length; ++i)
			{
				_overlays[i].Hide();
			}

			_canvasGroup.interactable = false;
		}

		public void UpdateAlpha(float alpha)
		{
			_canvasGroup.alpha = alpha;
		}

		/// <summary>
		/// Returns the longest child AnimationTime, or 0 with no children. For example, children of
		/// 0.2 and 0.5 give 0.5.
		/// </summary>
		public float CalcLongestAnimationTime()
		{
			float animationTime = 0;

			int length = _overlays.Count;

			for (int i = 0; i < length; ++i)
			{
				animationTime = Mathf.Max(animationTime, _overlays[i].AnimationTime);
			}

			return animationTime;
		}

		private void OnOverlayRemoved(Overlay overlay)
		{
			// Entries that compare equal to null, such as destroyed Unity objects, are purged
			// first and logged as a warning.
			_overlays.RemoveAll(item =>
			{
				if(item == null)
				{
					Debug.LogWarningFormat("An overlay has been removed from '{0}' without firing ClosedEvent! ", name);

					return true;
				}

				return false;
			});

			overlay.RemovedEvent -= OnOverlayRemoved;

			// Only a child that was actually in the list counts. When removing it empties the
			// list, removing the parent is deferred.
			if (_overlays.Remove(overlay))
			{
				if (_overlays.Count == 0)
				{
					StartCoroutine(RemoveLater());
				}
			}
		}

		private IEnumerator RemoveLater()
		{
			// wait until the end of the frame to check whether the overlays list is free, so that we can remove the overlay parent when that is the case
			yield return new WaitForEndOfFrame();

			// The count is checked again after the wait, so a CreateOverlay later in the same
			// frame keeps the parent. base.Remove skips the child-forwarding override.
			if (_overlays.Count == 0)
			{
				base.Remove();
			}
		}
	}

}
