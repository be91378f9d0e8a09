/*
 * UI button for one reward: it shows the reward's small sprite, names its game object after the
 * reward, and shows or hides a claimable marker as the reward's events fire. Clicking asks the
 * popup manager for a reward popup. OnDestroy detaches the two handlers that Init attached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class RewardButton : MonoBehaviour
    {
        [SerializeField]
        private Image _rewardIcon;
        [SerializeField]
        private Image _claimableIcon;

        private PopupManager _popupManager;

        public RewardProgress RewardProgress { get; private set; }

        public void Init(PopupManager popupManager, RewardProgress rewardProgress) 
        {
            _popupManager = popupManager;
            
            RewardProgress = rewardProgress;
            
            // The starting state is read directly, because the events only report later changes.
            _claimableIcon.gameObject.SetActive(rewardProgress.CanClaimReward());

            rewardProgress.RewardCanBeClaimedEvent += OnRewardCanBeClaimed;
            rewardProgress.RewardClaimedEvent += OnRewardClaimed;

            name = rewardProgress.RewardName;

            _rewardIcon.sprite = SingletonMonobehaviour<RewardSpriteAssetCollection>.Instance.GetRewardSmallSpriteOrDefault(rewardProgress.RewardName);
        }

        protected void OnDestroy()
        {
            // This guard covers a button that is destroyed before Init ran.
            if (RewardProgress != null)
            {
                RewardProgress.RewardCanBeClaimedEvent -= OnRewardCanBeClaimed;
                RewardProgress.RewardClaimedEvent -= OnRewardClaimed;
            }
        }

        public void OnRewardButtonClick()
        {
            _popupManager.RequestPopup(new RewardPopupRequest(RewardProgress));
        }

        private void OnRewardClaimed(RewardProgress reward)
        {
            // The marker is recomputed rather than simply hidden, so CanClaimReward decides
            // whether anything is still claimable after the claim.
            _claimableIcon.gameObject.SetActive(reward.CanClaimReward());
        }

        private void OnRewardCanBeClaimed(RewardProgress reward)
        {
            if (_claimableIcon.gameObject.activeSelf == false)
            {
                _claimableIcon.gameObject.SetActive(true);
            }
        }
    }
}
