/*
 * A popup request for CityAdvisorPopup, added to history and blocking queue.
 */
using UnityEngine;

namespace PELNEZA
{
    public class CityAdvisorPopupRequest : PopupRequest
    {
        public CityAdvisorPopupRequest()
            : base(typeof(CityAdvisorPopup), addToHistory: true, addToBlockingQueue: true)
		{
		}
	}
}
