namespace PELNEZA
{
    /// <summary>
    /// The game scene's part of the interstitial triggers. The triggers follow the popups
    /// themselves (an interstitial may show when the player is back on the island), so the scene
    /// has nothing to add.
    /// </summary>
    public class InterstitialAdsTriggersView : UnityEngine.MonoBehaviour
    {
        public void Init(InterstitialAdsTriggers triggers)
        {
        }
    }
}
