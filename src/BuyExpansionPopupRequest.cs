/*
 * Opens the BuyExpansionPopup for one expansion. It is added to the popup history but not to the
 * blocking queue.
 */
namespace PELNEZA
{
    public class BuyExpansionPopupRequest : PopupRequest
    {
        public BuyExpansionPopupRequest(Expansion expansion)
            : base(typeof(BuyExpansionPopup), addToHistory: true, addToBlockingQueue: false)
        {
            Expansion = expansion;
        }

        public Expansion Expansion { get; private set; }
    }
}
