/*
 * A popup request for BigCityAdvisorPopup that skips history and blocking queue when inBetween.
 */
using UnityEngine;

namespace PELNEZA
{
    public class BigCityAdvisorPopupRequest : PopupRequest
    {
        public BigCityAdvisorPopupRequest(bool inBetween)
            : base(typeof(BigCityAdvisorPopup), addToHistory: !inBetween, addToBlockingQueue: !inBetween)
        {
		}
	}
}
