/*
 * Asks for the social popup, added to history, not the blocking queue.
 */
namespace PELNEZA
{
    public class SocialPopupRequest : PopupRequest
    {
        public SocialPopupRequest()
            : base(typeof(SocialPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
