/*
 * Requests the reward list popup, added to history but not to the blocking queue.
 */
namespace PELNEZA
{
    public class RewardListPopupRequest : PopupRequest
    {
        public RewardListPopupRequest()
            : base(typeof(RewardListPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
