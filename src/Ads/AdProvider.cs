using System;
using System.Collections.Generic;

namespace PELNEZA.Ads
{
    /// <summary>
    /// The ads of one placement (video or interstitial) from the Vungle network, the one network
    /// that AdProviderType names. VideoAds and InterstitialAds make one for each entry of the
    /// balance's provider sequence and use them in that order.
    /// </summary>
    public class AdProvider
    {
        private readonly string _placement;
        private Action<bool> _onFinished;

        public AdProvider(string placement)
        {
            _placement = placement;
            Vungle.onAdFinishedEvent += OnAdFinished;
        }

        public bool IsAdAvailable
        {
            get { return Vungle.isAdvertAvailable(_placement); }
        }

        /// <summary>
        /// Plays an ad; onFinished gets true when it was watched to the end.
        /// </summary>
        public void Show(bool soundOn, Action<bool> onFinished)
        {
            _onFinished = onFinished;
            Vungle.setSoundEnabled(soundOn);
            Vungle.playAd(_placement);
        }

        public static List<AdProvider> Create(AdProviderType[] sequence, string placement)
        {
            List<AdProvider> providers = new List<AdProvider>();
            for (int i = 0; i < sequence.Length; i++)
                providers.Add(new AdProvider(placement));
            return providers;
        }

        /// <summary>
        /// Asks the network to load an ad for each provider that has none ready.
        /// </summary>
        public static void Cache(List<AdProvider> providers)
        {
            for (int i = 0; i < providers.Count; i++)
            {
                if (!providers[i].IsAdAvailable)
                    Vungle.loadAd(providers[i]._placement);
            }
        }

        private void OnAdFinished(string placement, AdFinishedEventArgs args)
        {
            if (placement == _placement)
                _onFinished(args.IsCompletedView);
        }
    }
}
