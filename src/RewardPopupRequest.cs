/*
 * Wraps a reward progress value in a popup request for the reward popup type, queued by default
 * unless the caller passes false.
 */
using UnityEngine;

namespace PELNEZA
{
    public class RewardPopupRequest : PopupRequest
    {
        public RewardPopupRequest(RewardProgress rewardProgress) : this(rewardProgress, true)
        {

        }

        public RewardPopupRequest(RewardProgress rewardProgress, bool enqueue) : base(typeof(RewardPopup), true, enqueue)
        {
            Progress = rewardProgress;
        }

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public RewardProgress Progress { get; private set; }
    }
}
