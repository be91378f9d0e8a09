/*
 * Shows all rewards in a recycling grid that creates RewardDisplay instances from the prefab and
 * binds each instance to a reward index through InitRewardItem. The views found on instances are
 * cached by GameObject, so Close can deinitialize every view ever bound before the grid takes its
 * instances back.
 */
namespace PELNEZA
{
    using UnityEngine.UI;
    using System.Collections.Generic;
    using UnityEngine;

    public class RewardListPopup : Popup
    {
        [SerializeField] RecyclerGridLayoutGroup _gridLayout;
        [SerializeField] RewardDisplay _rewardItemPrefab;
        [SerializeField] ScrollRect _scrollRect;

        PopupManager _popupManager;
        RewardManager _rewardManager;
        Dictionary<GameObject, RewardDisplay> _views = new Dictionary<GameObject, RewardDisplay>();

        // ---- Main ----

        public override void Init(Game game)
        {
            base.Init(game);

            _popupManager = game.PopupManager;
            _rewardManager = game.RewardManager;
            _gridLayout.ItemPrefab = _rewardItemPrefab.gameObject;
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _gridLayout.Init(_rewardManager.RewardCount, InitRewardItem);
            // Each Open scrolls back to the left edge.
            _scrollRect.horizontalNormalizedPosition = 0;
        }

        public override void Close()
        {
            // Each view lets go of its reward before the grid takes the instances back hidden.
            foreach (RewardDisplay view in _views.Values)
            {
                view.Deinit();
            }
            _gridLayout.PushInstances();

            base.Close();
        }

        private bool InitRewardItem(GameObject instance, int index)
        {
            // An index outside the reward count returns false and leaves the instance unbound.
            if (index < 0 || index >= _rewardManager.RewardCount)
            {
                return false;
            }

            var view = GetRewardItemView(instance);
            var rewardProgress = _rewardManager.GetRewardProgress(index);

            // A recycled instance may still be bound to another reward, so Deinit drops its event
            // subscriptions before the new bind.
            view.Deinit();
            view.Init(_popupManager, rewardProgress);

            return true;
        }

        private RewardDisplay GetRewardItemView(GameObject instance)
        {
            // GetComponent runs once per instance, and later calls read the cached view.
            if (!_views.ContainsKey(instance))
            {
                _views.Add(instance, instance.GetComponent<RewardDisplay>());
            }

            return _views[instance];
        }
    }
}
