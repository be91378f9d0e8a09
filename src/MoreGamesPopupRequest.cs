/*
 * Opens the More Games popup, kept in history and outside the blocking queue.
 */
namespace PELNEZA
{
    public class MoreGamesPopupRequest : PopupRequest
    {
        public MoreGamesPopupRequest()
            : base(typeof(MoreGamesPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
