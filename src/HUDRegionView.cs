using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// One region of the HUD that popups may hide while they are shown: hidden while any popup
	/// hides it, shown again once each of them has shown it.
	/// </summary>
	public class HUDRegionView : MonoBehaviour
	{
		[SerializeField]
		private HUDRegion _hudRegion;

		private List<Popup> _popups = new List<Popup>();

		public HUDRegion HudRegion
		{
			get { return _hudRegion; }
		}

		public void Hide(Popup popup)
		{
			if (!_popups.Contains(popup))
			{
				_popups.Add(popup);
			}
			gameObject.SetActive(false);
		}

		public void Show(Popup popup)
		{
			_popups.Remove(popup);
			if (_popups.Count == 0)
			{
				gameObject.SetActive(true);
			}
		}
	}
}
