using System.Collections.Generic;

namespace PELNEZA.Ads
{
    /// <summary>
    /// The ads of one placement, from the providers that the game properties list: inactive until
    /// SetActive(true), and, once StartCaching has run, kept loaded while active.
    /// </summary>
    public abstract class PlacementAds
    {
        private readonly string _placement;
        private List<AdProvider> _providers = new List<AdProvider>();
        private bool _caching;

        protected PlacementAds(string placement)
        {
            _placement = placement;
        }

        public bool IsActive { get; private set; }

        public void SetActive(bool active)
        {
            IsActive = active;
            CacheWhileKept();
        }

        /// <summary>
        /// From now on ads are kept loaded while active.
        /// </summary>
        public void StartCaching()
        {
            _caching = true;
            CacheWhileKept();
        }

        protected void CreateProviders(AdProviderType[] sequence)
        {
            _providers = AdProvider.Create(sequence, _placement);
        }

        /// <summary>
        /// The first provider with an ad ready; null when none has one.
        /// </summary>
        protected AdProvider AvailableProvider
        {
            get { return _providers.Find(p => p.IsAdAvailable); }
        }

        protected void CacheWhileKept()
        {
            if (IsActive && _caching)
                AdProvider.Cache(_providers);
        }
    }
}
