/*
 * Requests a TimewarpPopup that joins the popup history but not the blocking queue.
 */
namespace PELNEZA
{
    public class TimewarpPopupRequest : PopupRequest
    {
        public TimewarpPopupRequest()
            : base(typeof(TimewarpPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
