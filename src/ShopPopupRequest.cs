/*
 * Asks for the shop popup, added to history, not the blocking queue.
 */
namespace PELNEZA
{
    public class ShopPopupRequest : PopupRequest
    {
        public ShopPopupRequest()
            : base(typeof(ShopPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
