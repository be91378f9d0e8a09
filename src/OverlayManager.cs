using System.Collections.Generic;
using PELNEZA.Extensions;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// Keeps the overlays of each grid object together in one OverlayParent placed over the
	/// object's bounds; parents over objects further down the screen sort in front. While anything
	/// has asked for it, overlays take no taps.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class OverlayManager : SingletonMonobehaviour<OverlayManager>
	{
		[SerializeField]
		private OverlayParent _overlayParentPrefab;

		private CanvasGroup _canvasGroup;

		private Dictionary<GameObject, OverlayParent> _parents = new Dictionary<GameObject, OverlayParent>();

		private List<object> _disableInteractionRequests = new List<object>();

		private bool _sortingChanged;

		protected override void Awake()
		{
			base.Awake();

			_canvasGroup = GetComponent<CanvasGroup>();
		}

		private void LateUpdate()
		{
			if (_sortingChanged)
			{
				_sortingChanged = false;
				UpdateSorting();
			}
		}

		public T CreateOverlay<T>(GameObject target, T overlayPrefab) where T : Overlay
		{
			OverlayParent parent;
			if (!_parents.TryGetValue(target, out parent))
			{
				parent = _overlayParentPrefab.InstantiatePrefab(this);
				parent.name = target.name + "Overlays";
				parent.RemovedEvent += OnParentRemoved;
				_parents[target] = parent;
			}

			parent.UpdateBounds(CalcBounds(target));
			_sortingChanged = true;

			return parent.CreateOverlay(overlayPrefab);
		}

		/// <summary>
		/// Removes every overlay of the target; its parent goes once the last one is gone.
		/// </summary>
		public void RemoveOverlay(GameObject target)
		{
			OverlayParent parent;
			if (_parents.TryGetValue(target, out parent))
			{
				parent.Remove();
			}
		}

		/// <summary>
		/// Moves the target's overlays to where the target is now.
		/// </summary>
		public void UpdateOverlay(GameObject target)
		{
			OverlayParent parent;
			if (_parents.TryGetValue(target, out parent))
			{
				parent.UpdatePosition(CalcBounds(target));
				_sortingChanged = true;
			}
		}

		/// <summary>
		/// Overlays take taps again once every requester has called EnableInteractionRequest.
		/// </summary>
		public void DisableInteractionRequest(object requester)
		{
			if (!_disableInteractionRequests.Contains(requester))
			{
				_disableInteractionRequests.Add(requester);
			}
			_canvasGroup.interactable = false;
		}

		public void EnableInteractionRequest(object requester)
		{
			_disableInteractionRequests.Remove(requester);
			_canvasGroup.interactable = _disableInteractionRequests.Count == 0;
		}

		private void OnParentRemoved(Overlay overlay)
		{
			overlay.RemovedEvent -= OnParentRemoved;

			foreach (KeyValuePair<GameObject, OverlayParent> entry in _parents)
			{
				if (entry.Value == overlay)
				{
					_parents.Remove(entry.Key);
					break;
				}
			}
		}

		/// <summary>
		/// The bounds of the target's renderers; a target that draws nothing is a point at its
		/// position.
		/// </summary>
		private static Bounds CalcBounds(GameObject target)
		{
			Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
			{
				return new Bounds(target.transform.position, Vector3.zero);
			}

			Bounds bounds = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++)
			{
				bounds.Encapsulate(renderers[i].bounds.min);
				bounds.Encapsulate(renderers[i].bounds.max);
			}
			return bounds;
		}

		/// <summary>
		/// The parent whose target stands lowest is drawn last, in front of the others.
		/// </summary>
		private void UpdateSorting()
		{
			List<KeyValuePair<GameObject, OverlayParent>> entries = new List<KeyValuePair<GameObject, OverlayParent>>(_parents);
			entries.RemoveAll(entry => entry.Key == null);
			entries.Sort((a, b) => b.Key.transform.position.y.CompareTo(a.Key.transform.position.y));

			int last = transform.childCount - 1;
			for (int i = 0; i < entries.Count; i++)
			{
				entries[i].Value.UpdateSorting(last);
			}
		}
	}
}
