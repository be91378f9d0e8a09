/*
 * A request that opens GiftsPopup and adds it to the popup history.
 */
namespace PELNEZA
{
    public class GiftsPopupRequest : PopupRequest
    {
        public GiftsPopupRequest()
            : base(typeof(GiftsPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
