/*
 * Builds one reward button for each unfinished reward and keeps the buttons ordered by progress,
 * closest to completion first, showing only the top MAX_BUTTONS_VISIBLE. It listens to each
 * reward's value-change and claim events, and after either one it re-sorts only if the current
 * order is broken. The view itself serves as the comparer for sorting, and the buttons' sibling
 * order in the hierarchy follows the sorted list.
 */
using System.Collections.Generic;
using PELNEZA.Extensions;
using UnityEngine;

namespace PELNEZA
{
    public class RewardsView : MonoBehaviour, IComparer<RewardButton>
    {
        public const int MAX_BUTTONS_VISIBLE = 5;

        [SerializeField]
        private RewardButton _rewardButtonPrefab;

        private List<RewardButton> _sortedRewardButtonList;

        public void Init(PopupManager popupManager, RewardManager rewardManager) 
        {
            int count = rewardManager.RewardCount;
            
            _sortedRewardButtonList = new List<RewardButton>(count);

            for (int i = 0; i < count; i++)
            {
                RewardProgress rewardProgress = rewardManager.GetRewardProgress(i);

                // A reward already at its max level gets no button and no event subscriptions.
                if (rewardProgress.RewardLevel < rewardProgress.Props.MaxLevel)
                {
                    rewardProgress.RewardValueChangedEvent += OnRewardValueChanged;
                    rewardProgress.RewardClaimedEvent += OnRewardClaimed;

                    var rewardButton = _rewardButtonPrefab.InstantiatePrefab(this);
                    rewardButton.Init(popupManager, rewardProgress);
                    _sortedRewardButtonList.Add(rewardButton);
                }
                else
                {
                    Debug.LogFormat("Max reward level for {0}, skipping button", rewardProgress.RewardName);
                }
            }

            // Sorting is forced here so that visibility and sibling order are applied to the new
            // buttons even when they are already in order.
            ReorderRewardButtons(true);
        }

        public void OnDestroy()
        {
            if (_sortedRewardButtonList != null)
            {
                for (int i = 0, count = _sortedRewardButtonList.Count; i < count; i++)
                {
                    RewardProgress rewardProgress = _sortedRewardButtonList[i].RewardProgress;

                    if (rewardProgress != null)
                    {
                        rewardProgress.RewardValueChangedEvent -= OnRewardValueChanged;
                        rewardProgress.RewardClaimedEvent -= OnRewardClaimed;
                    }
                }
            }
        }

        public int Compare(RewardButton x, RewardButton y)
        {
            float percentA = x.RewardProgress.Percentage;
            float percentB = y.RewardProgress.Percentage;
            
            // Sorts in descending Percentage: y minus x, so a button at 80 compared with one at 30
            // gives -50 and sorts first. Only the sign of the float difference is used, because
            // casting it would truncate a small gap such as 0.4 to zero.
            float compare = percentB - percentA;

            if (compare < 0)
            {
                return -1;
            }
            else if (compare > 0)
            {
                return 1;
            }

            return 0;
        }

        private void OnRewardClaimed(RewardProgress reward)
        {
            ReorderRewardButtons(false);
        }

        private void OnRewardValueChanged(RewardProgress reward, long oldvalue, long newvalue)
        {
            ReorderRewardButtons(false);
        }

        /// <summary>
        /// return true was order changed
        /// </summary>
        private bool ReorderRewardButtons(bool force)
        {
            int buttonsCount = _sortedRewardButtonList.Count;

            // Without force, one pass over neighbouring pairs decides whether sorting is needed.
            // An already ordered list returns false and is left untouched.
            if (force == false)
            {
                bool isSortedCorrectly = true;
                for (int i = 0; i < buttonsCount - 1; i++)
                {
                    var btn = _sortedRewardButtonList[i];
                    var nextbtn = _sortedRewardButtonList[i+1];
                    int comparer = Compare(btn, nextbtn);
                    if (comparer > 0)
                    {
                        isSortedCorrectly = false;
                        break;
                    }
                }

                if (isSortedCorrectly)
                {
                    return false;
                }
            }
            // List.Sort is not stable, so buttons with equal percentages may swap places.
            _sortedRewardButtonList.Sort(this);

            for (int i = 0; i < buttonsCount; i++)
            {
                var btn = _sortedRewardButtonList[i];

                // Buttons past the visible limit are deactivated. Moving each button in turn to
                // last sibling makes the hierarchy order match the list order.
                btn.gameObject.SetActive(i < MAX_BUTTONS_VISIBLE);

                btn.transform.SetAsLastSibling();
            }
            
            return true;
        }
    }
}
