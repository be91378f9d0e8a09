/*
 * Keeps a modal background active while at least one popup has shown it, and sends clicks on it to
 * the close handler of the most recently shown popup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	public class ModalBackground : MonoBehaviour
	{
		private List<Popup> _popups = new List<Popup>();

		private void Awake()
		{
			// Show can be the call that first activates the object, and Awake then runs with the
			// popup already added. The count check stops the object from hiding itself in that
			// case.
			if (_popups.Count == 0)
			{
				gameObject.SetActive(false);
			}
		}

		public void Show(Popup popup)
		{
			_popups.Add(popup);
			gameObject.SetActive(true);
		}

		public void Hide(Popup popup)
		{
			_popups.Remove(popup);
			if (_popups.Count == 0)
			{
				gameObject.SetActive(false);
			}
		}

		public void OnBackgroundClicked()
		{
			if (_popups.Count > 0)
			{
				// The last entry is the newest popup, so each click closes the topmost one.
				_popups[_popups.Count - 1].OnCloseClicked();
			}
		}
	}
}
