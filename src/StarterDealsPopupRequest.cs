/*
 * Carries an in-app store and starter deals to the StarterDealsPopup, passing that popup type and
 * two true flags to the base request.
 */
namespace PELNEZA
{
    public class StarterDealsPopupRequest : PopupRequest
    {
        
        public StarterDealsPopupRequest(IAPStore<SNOTStoreProduct> store, StarterDeals starterDeals) : base(typeof(StarterDealsPopup), true, true)
        {
            Store = store;
            StarterDeals = starterDeals;
        }

        public IAPStore<SNOTStoreProduct> Store { get; private set; }
        
        public StarterDeals StarterDeals { get; private set; }
    }
}
