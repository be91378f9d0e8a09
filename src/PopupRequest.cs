using System;

namespace PELNEZA
{
    /// <summary>
    /// Asks the PopupManager for one popup. The request names the popup's type; the flags say how
    /// the manager treats it:
    /// addToHistory: when the popup opens, the popups already open are hidden and shown again
    /// once it closes; a popup without it opens over the others and is closed, not kept, when a
    /// history popup opens over it.
    /// addToBlockingQueue: the popup waits while any popup is showing and opens, in the order of
    /// the requests, when none is left; a popup without it opens at once.
    /// ignoreClosePopup: CloseAllOpenPopups leaves the popup open.
    /// ignoreRegions: the HUD regions hidden while the popup is shown.
    /// resetPopupCameFromButtonFlag is taken from the callers and not kept: no view here keeps
    /// such a flag.
    /// </summary>
    public class PopupRequest
    {
        public PopupRequest(Type popupType, bool addToHistory, bool addToBlockingQueue, bool ignoreClosePopup = false,
            HUDRegion ignoreRegions = HUDRegion.None, bool resetPopupCameFromButtonFlag = false)
        {
            PopupType = popupType;
            AddToHistory = addToHistory;
            AddToBlockingQueue = addToBlockingQueue;
            IgnoreClosePopup = ignoreClosePopup;
            IgnoreRegions = ignoreRegions;
        }

        public Type PopupType { get; private set; }

        public bool AddToHistory { get; private set; }

        public bool AddToBlockingQueue { get; private set; }

        public bool IgnoreClosePopup { get; private set; }

        public HUDRegion IgnoreRegions { get; private set; }

        /// <summary>
        /// The request that replaces this one, set by a PopupRequestedEvent handler; null if none.
        /// </summary>
        public PopupRequest OverridingRequest { get; private set; }

        /// <summary>
        /// Called from a PopupRequestedEvent handler: the manager then handles request instead of
        /// this one.
        /// </summary>
        public void Override(PopupRequest request)
        {
            OverridingRequest = request;
        }
    }
}
