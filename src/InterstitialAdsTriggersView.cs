namespace PELNEZA
{
    /// <summary>
    /// Holds the game's interstitial triggers for the game scene. The triggers follow the popups
    /// themselves (an interstitial may show when the player is back on the island); the scene only
    /// has to keep them.
    /// </summary>
    public class InterstitialAdsTriggersView : UnityEngine.MonoBehaviour
    {
        private InterstitialAdsTriggers _triggers;

        public void Init(InterstitialAdsTriggers triggers)
        {
            _triggers = triggers;
        }
    }
}
