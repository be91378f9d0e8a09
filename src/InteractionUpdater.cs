/*
 * Blocks island and HUD input while at least one popup has asked for it. Each DisableInteraction
 * adds its popup to a list, and input comes back only when EnableInteraction removes the last
 * entry. Blocking masks two named layers on the 2D raycaster, notifies the OverlayManager
 * singleton and turns off the HUD canvas group.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PELNEZA
{
	public class InteractionUpdater : MonoBehaviour
	{
		private const string GridObjectsLayerName = "GridObjects";

		private const string ExpansionsLayerName = "Expansions";

		[SerializeField]
		private Physics2DRaycaster _islandRaycaster;

		[SerializeField]
		private CanvasGroup _hudCanvasGroup;

		private int _gridObjectsLayerID;

		private int _expansionsLayerID;

		private System.Collections.Generic.List<Popup> _popups = new System.Collections.Generic.List<Popup>();

		private void Awake()
		{
			_gridObjectsLayerID = LayerMask.NameToLayer(GridObjectsLayerName);
			_expansionsLayerID = LayerMask.NameToLayer(ExpansionsLayerName);
		}

		public void DisableInteraction(Popup popup)
		{
			_popups.Add(popup);
			// Every layer except the grid-objects and expansions layers stays hittable. The layer
			// IDs are read in Awake, so this must not run before Awake.
			_islandRaycaster.eventMask = ~((1 << _gridObjectsLayerID) | (1 << _expansionsLayerID));
			SingletonMonobehaviour<OverlayManager>.Instance.DisableInteractionRequest(this);
			_hudCanvasGroup.interactable = false;
		}

		public void EnableInteraction(Popup popup)
		{
			// List.Remove drops only the first matching entry, so a popup that disabled twice must
			// also enable twice.
			_popups.Remove(popup);

			if (_popups.Count == 0)
			{
				// -1 sets every bit, so all layers receive raycast events again.
				_islandRaycaster.eventMask = -1;
				SingletonMonobehaviour<OverlayManager>.Instance.EnableInteractionRequest(this);
				_hudCanvasGroup.interactable = true;
			}
		}
	}
}
