using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Asks for the list of the studio's banners, which a banner offer draws on, when the game
    /// scene starts.
    /// </summary>
    public class AdPromoAvailabilityChecker : MonoBehaviour
    {
        public void Init(BannerPromoItemProvider itemProvider, SecondsPlayedCounter secondsPlayedCounter, InterstitialAds interstitialAds,
            PopupManager popupManager, CrossPromoProperties props, GameStats gameStats, SessionRestarter sessionRestarter)
        {
            itemProvider.FillItemList();
        }
    }
}
