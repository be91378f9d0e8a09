namespace PELNEZA
{
    /// <summary>
    /// Asks for an interstitial when the player is back on the island: after a popup closes and no
    /// other popup is showing or waiting. InterstitialAds decides whether one may show.
    /// </summary>
    public class InterstitialAdsTriggers
    {
        private InterstitialAds _interstitialAds;
        private PopupManager _popupManager;

        public InterstitialAdsTriggers(InterstitialAds interstitialAds, PopupManager popupManager, FeatureFlagsProperties featureFlagsProperties)
        {
            _interstitialAds = interstitialAds;
            _popupManager = popupManager;

            _popupManager.PopupClosedEvent += OnPopupClosed;
        }

        private void OnPopupClosed(PopupRequest request)
        {
            if (!_popupManager.IsShowingPopup && !_popupManager.HasPendingPopups)
            {
                _interstitialAds.TryShowInterstitial();
            }
        }
    }
}
