using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA.Ads
{
    /// <summary>
    /// One ad network's ads of one placement (video or interstitial), as VideoAds and
    /// InterstitialAds use them in the order the balance's provider sequence gives.
    /// </summary>
    public abstract class AdProvider
    {
        public delegate void AvailabilityChangedEventHandler(AdProvider provider);

        /// <summary>Raised when the network reports that an ad became playable or stopped being.</summary>
        public event AvailabilityChangedEventHandler AvailabilityChangedEvent;

        protected void FireAvailabilityChangedEvent()
        {
            if (AvailabilityChangedEvent != null)
                AvailabilityChangedEvent(this);
        }

        public abstract AdProviderType Type { get; }

        public abstract bool IsAdAvailable { get; }

        /// <summary>Asks the network to load an ad so that one is ready to show.</summary>
        public abstract void Cache();

        /// <summary>
        /// Plays an ad; onFinished gets true when it was watched to the end. Nothing happens when no
        /// ad is available.
        /// </summary>
        public abstract void Show(bool soundOn, Action<bool> onFinished);

        /// <summary>
        /// The providers for a sequence of networks; every network is named once, in order.
        /// </summary>
        public static List<AdProvider> Create(AdProviderType[] sequence, string placement)
        {
            List<AdProvider> providers = new List<AdProvider>();
            for (int i = 0; i < sequence.Length; i++)
            {
                if (providers.Exists(p => p.Type == sequence[i]))
                    continue;

                switch (sequence[i])
                {
                    case AdProviderType.Vungle:
                        providers.Add(new VungleAdProvider(placement));
                        break;
                    default:
                        Debug.LogErrorFormat("No ad provider for '{0}'", sequence[i]);
                        break;
                }
            }
            return providers;
        }
    }

    public class VungleAdProvider : AdProvider
    {
        private readonly string _placement;
        private Action<bool> _onFinished;

        public VungleAdProvider(string placement)
        {
            _placement = placement;
            Vungle.adPlayableEvent += OnAdPlayable;
            Vungle.onAdFinishedEvent += OnAdFinished;
        }

        public override AdProviderType Type
        {
            get { return AdProviderType.Vungle; }
        }

        public override bool IsAdAvailable
        {
            get { return Vungle.isAdvertAvailable(_placement); }
        }

        public override void Cache()
        {
            Vungle.loadAd(_placement);
        }

        public override void Show(bool soundOn, Action<bool> onFinished)
        {
            if (!IsAdAvailable)
                return;

            _onFinished = onFinished;
            Vungle.setSoundEnabled(soundOn);
            Vungle.playAd(_placement);
        }

        private void OnAdPlayable(string placement, bool playable)
        {
            if (placement == _placement)
                FireAvailabilityChangedEvent();
        }

        private void OnAdFinished(string placement, AdFinishedEventArgs args)
        {
            if (placement != _placement || _onFinished == null)
                return;

            Action<bool> onFinished = _onFinished;
            _onFinished = null;
            onFinished(args.IsCompletedView);
        }
    }
}
