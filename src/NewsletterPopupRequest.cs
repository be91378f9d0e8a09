/*
 * Opens the newsletter popup; added to history, not to the blocking queue.
 */
namespace PELNEZA
{
    public class NewsletterPopupRequest : PopupRequest
    {
        public NewsletterPopupRequest()
            : base(typeof(NewsletterPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
