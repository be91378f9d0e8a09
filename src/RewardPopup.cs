/*
 * Shows a single reward through an embedded RewardDisplay. A claim button and an animated OK icon
 * are visible only when the reward can be claimed. Close unbinds the display, and claiming calls
 * ClaimReward and then closes through OnCloseClicked.
 */
namespace PELNEZA
{
    using Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class RewardPopup : Popup
    {
        [SerializeField] GameObject _claimButtonObject;
        [SerializeField] Tweener _okIcon;
        [SerializeField] RewardDisplay _rewardItem;

        RewardProgress _rewardProgress;
        PopupManager _popupManager;

        public override void Init(Game game)
        {
            base.Init(game);

            _popupManager = game.PopupManager;
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _rewardProgress = GetRequest<RewardPopupRequest>().Progress;

            _rewardItem.Init(_popupManager, _rewardProgress);

            _claimButtonObject.SetActive(_rewardProgress.CanClaimReward());

            _okIcon.gameObject.SetActive(_rewardProgress.CanClaimReward());
            // The tween is reset and then played each time Open shows the icon.
            if (_okIcon.gameObject.activeSelf)
            {
                _okIcon.Reset(false);
                _okIcon.Play();
            }
        }

        public override void Close()
        {
            _rewardItem.Deinit();
            base.Close();
        }

        public override void Refresh(PopupRequest request)
        {
            base.Refresh(request);
        }

        public void OnClaimClicked()
        {
            // Without a bound reward, the click only closes the popup.
            if (_rewardProgress != null) {
                _rewardProgress.ClaimReward();
            }

            OnCloseClicked();
        }
    }
}
