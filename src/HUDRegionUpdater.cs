/*
 * Forwards a popup's hide or show request to each serialized HUD region view whose region is
 * contained in the given HUDRegion value. The popup is passed on, so each view knows which popup
 * asked.
 */
using UnityEngine;

namespace PELNEZA
{
	public class HUDRegionUpdater : MonoBehaviour
	{
		[SerializeField]
		private HUDRegionView[] _hudRegions;

		public void Hide(Popup popup, HUDRegion regions)
		{
			for (int i = 0; i < _hudRegions.Length; i++)
			{
				HUDRegionView hudRegionView = _hudRegions[i];
				if (regions.Contains(hudRegionView.HudRegion))
				{
					hudRegionView.Hide(popup);
				}
			}
		}

		public void Show(Popup popup, HUDRegion regions)
		{
			for (int i = 0; i < _hudRegions.Length; i++)
			{
				HUDRegionView hudRegionView = _hudRegions[i];
				if (regions.Contains(hudRegionView.HudRegion))
				{
					hudRegionView.Show(popup);
				}
			}
		}
	}
}
