/*
 * A popup request for RoadConfirmPopup that carries the road builder, goes into history but not
 * the blocking queue, and ignores close popup and all HUD regions.
 */
using UnityEngine;

namespace PELNEZA
{
    public class RoadConfirmPopupRequest : PopupRequest
    {
        public RoadConfirmPopupRequest(RoadBuilder builder)
            : base(typeof(RoadConfirmPopup), addToHistory: true, addToBlockingQueue: false, ignoreClosePopup: true, ignoreRegions: HUDRegion.All, resetPopupCameFromButtonFlag: true)
        {
            Builder = builder;
        }

        public RoadBuilder Builder
        {
            get;
            private set;
        }
    }
}
